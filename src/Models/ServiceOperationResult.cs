/*
 * HolooCMSResponse gives every result type a RawResponse string, which is empty by default and
 * left out of JSON serialization.
 */
namespace Store.BB.HolooCMS.Models;

public abstract class HolooCMSResponse
{
    [System.Text.Json.Serialization.JsonIgnore]
    public string RawResponse { get; internal set; } = string.Empty;
}

public sealed class ServiceOperationResult : HolooCMSResponse
{
    public bool Result { get; init; }
    public string? Message { get; init; }

    public int? OrderCode { get; init; }
}
