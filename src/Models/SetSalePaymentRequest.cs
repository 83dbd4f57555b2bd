/*
 * Paid-sale request combining software and kit codes, bill and site identifiers, party details and
 * card payment data.
 */
namespace Store.BB.HolooCMS.Models;

public sealed class SetSalePaymentRequest
{
    /// <summary>
    /// Can be set after construction, unlike the other members; Tip defaults to 1.
    /// </summary>
    public string ReferenceId { get; set; } = string.Empty;
    public string SoftCode { get; init; } = string.Empty;
    public string NewKits { get; init; } = string.Empty;
    public string BillCode { get; init; } = string.Empty;
    public string SiteId { get; init; } = string.Empty;
    public PartyDetails Party { get; init; } = new();
    public string AgencyCode { get; init; } = string.Empty;
    public int Tip { get; init; } = 1;
    public float Fee { get; init; }
    public string AcceptorCode { get; init; } = string.Empty;
    public string CardNumber { get; init; } = string.Empty;
}
