/*
 * Dependent-sale request: an invoice of seller, product and quantity lines, party details,
 * identifiers and two defaulted fields.
 */
using System.Text.Json.Serialization;

namespace Store.BB.HolooCMS.Models;

public sealed class SetSaleDependentRequest
{
    /// <summary>
    /// Unlike the init-only members, this has a public setter and can be assigned after
    /// construction.
    /// </summary>
    public string ReferenceId { get; set; } = string.Empty;
    public SaleInvoice Invoice { get; init; } = new();
    public string BillCode { get; init; } = string.Empty;
    public string SiteId { get; init; } = string.Empty;
    public PartyDetails Party { get; init; } = new();
    public string Serial { get; init; } = string.Empty;
    public int AutoFact { get; init; }

    /// <summary>
    /// Defaults to the literal text of two double quotes, not to an empty string.
    /// </summary>
    public string Uuid { get; init; } = "\"\"";

    public int Tip { get; init; } = 1;
}

public sealed class SaleInvoice
{
    [JsonPropertyName("factor")]
    public IReadOnlyCollection<SaleInvoiceLine> Lines { get; init; } = Array.Empty<SaleInvoiceLine>();
}

public sealed class SaleInvoiceLine
{
    /// <summary>
    /// WriteAsString makes the number serialize as a JSON string, so a SellerId of 7 is written as
    /// "7".
    /// </summary>
    [JsonPropertyName("sellerId")]
    [JsonNumberHandling(JsonNumberHandling.WriteAsString)]
    public int SellerId { get; init; }

    [JsonPropertyName("productId")]
    public string ProductId { get; init; } = string.Empty;

    [JsonPropertyName("quantity")]
    [JsonNumberHandling(JsonNumberHandling.WriteAsString)]
    public int Quantity { get; init; }
}
