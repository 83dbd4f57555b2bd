/*
 * One priced line of a result's article list; the JSON key for Quantity is qty.
 */
using System.Text.Json.Serialization;

namespace Store.BB.HolooCMS.Models;

public sealed class ArticleLine
{
    public string? Title { get; init; }
    [JsonPropertyName("qty")]
    public int Quantity { get; init; }
    public decimal Price { get; init; }
}
