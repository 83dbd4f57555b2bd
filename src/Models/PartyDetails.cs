/*
 * Party data sent as JSON, with every property bound to an explicit key so the C# names can differ
 * from the wire names.
 */
using System.Text.Json.Serialization;

namespace Store.BB.HolooCMS.Models;

public sealed class PartyDetails
{
    [JsonPropertyName("partyName")]
    public string? Name { get; init; }

    [JsonPropertyName("partyFamily")]
    public string? Family { get; init; }

    [JsonPropertyName("partyAddress")]
    public string? Address { get; init; }

    [JsonPropertyName("partyTell")]
    public string? Telephone { get; init; }

    [JsonPropertyName("partyMobile")]
    public string? Mobile { get; init; }

    /// <summary>
    /// Int properties have no null state, so an unset value serializes as 0.
    /// </summary>
    [JsonPropertyName("partyJobId")]
    public int JobId { get; init; }

    [JsonPropertyName("partyNationalCode")]
    public string? NationalCode { get; init; }

    [JsonPropertyName("partyType")]
    public int PartyType { get; init; }

    [JsonPropertyName("isRemote")]
    public bool IsRemote { get; init; }

    /// <summary>
    /// The key is spelled seprateId here, and renaming it changes what is written.
    /// </summary>
    [JsonPropertyName("seprateId")]
    public int SeparateId { get; init; }

    [JsonPropertyName("partyStateCode")]
    public int StateCode { get; init; }

    [JsonPropertyName("postCode")]
    public string? PostCode { get; init; }
}
