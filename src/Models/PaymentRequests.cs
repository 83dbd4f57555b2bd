/*
 * Request shapes for the three payment calls: GetPaymentRequest describes a serial and its
 * options, and the two set requests carry a uuid and a bill code, with card details on
 * SetPaymentRequest.
 */
namespace Store.BB.HolooCMS.Models;

public sealed class GetPaymentRequest
{
    public string Serial { get; init; } = string.Empty;
    public string NewKits { get; init; } = string.Empty;
    /// <summary>
    /// Falls back to a fixed code unless the caller supplies one.
    /// </summary>
    public string ValidCode { get; init; } = "T05144";
    public int CompanyId { get; init; }
    public bool IsRenewal { get; init; }
    public bool IsNewVersion { get; init; }
    public bool NeedCd { get; init; }
    public bool IsLogin { get; init; }
    public string? ParametersJson { get; init; }
    public int Installment { get; init; }
}

public sealed class SetPaymentRequest
{
    public string Uuid { get; init; } = string.Empty;
    public string BillCode { get; init; } = string.Empty;
    public int Installment { get; init; }
    /// <summary>
    /// Amounts here are float, unlike the decimal prices in the result types.
    /// </summary>
    public float Fee { get; init; }
    public float PayablePrice { get; init; }
    public string AcceptorCode { get; init; } = string.Empty;
    public string CardNumber { get; init; } = string.Empty;
}

public sealed class SetPaymentDependentRequest
{
    public string Uuid { get; init; } = string.Empty;
    public string BillCode { get; init; } = string.Empty;
}
