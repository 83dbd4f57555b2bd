/*
 * Priced outcome of a payment query: totals and adjustments, a success flag, optional serial
 * details and the article lines.
 */
namespace Store.BB.HolooCMS.Models;

public sealed class PaymentResult : HolooCMSResponse
{
    public string? Message { get; init; }
    public string? Uuid { get; init; }
    public decimal? SumPrice { get; init; }
    public decimal? Maliyat { get; init; }
    public decimal? Shahrdary { get; init; }
    public decimal? TotalPrice { get; init; }
    public decimal? Takhfif { get; init; }
    public decimal? IfLoginTakhfif { get; init; }
    public bool Result { get; init; }
    public SerialDataResult? SerialInfo { get; init; }
    /// <summary>
    /// Empty by default, so it can be iterated when no lines are assigned.
    /// </summary>
    public IReadOnlyCollection<ArticleLine> Article { get; init; } = Array.Empty<ArticleLine>();
}
