/*
 * Outcomes of the two sale calls, each with a success flag, a message and article lines.
 */
using System.Text.Json.Serialization;

namespace Store.BB.HolooCMS.Models;

public sealed class SetSalePaymentResult : HolooCMSResponse
{
    public bool Result { get; init; }
    public string? Message { get; init; }
    public string? Serial { get; init; }
    public SerialDataResult? SerialInfo { get; init; }
    /// <summary>
    /// Excluded from JSON and settable only within this assembly, so the payload cannot fill it.
    /// </summary>
    [JsonIgnore]
    public string? OrderCode { get; internal set; }
    public IReadOnlyCollection<ArticleLine> Article { get; init; } = Array.Empty<ArticleLine>();
}

public sealed class SetSaleDependentResult : HolooCMSResponse
{
    public bool Result { get; init; }
    public string? Message { get; init; }
    /// <summary>
    /// The kind, order code and error code have internal setters and can be assigned only inside
    /// this assembly.
    /// </summary>
    public SetSaleDependentResponseKind ResponseKind { get; internal set; }
    public string? OrderCode { get; internal set; }
    public int? ErrorCode { get; internal set; }
    public IReadOnlyCollection<ArticleLine> Article { get; init; } = Array.Empty<ArticleLine>();
}
