/*
 * Result shapes for article and serial lookups, each deriving from HolooCMSResponse so it can
 * carry the raw response text. ArticleResponse holds a list of ArticleResult items and exposes the
 * first as Article, while GetSerialDataResult pairs a validity flag with an optional
 * SerialDataResult. Properties with internal setters can be assigned only inside this assembly,
 * and JsonPropertyName attributes map the properties whose JSON keys differ from their names.
 */
using System.Text.Json.Serialization;

namespace Store.BB.HolooCMS.Models;

public sealed class ArticleResponse : HolooCMSResponse
{
    /// <summary>
    /// Starts as an empty array, so Article yields null rather than throwing when nothing is
    /// assigned.
    /// </summary>
    public IReadOnlyCollection<ArticleResult> Items { get; internal set; } = Array.Empty<ArticleResult>();

    /// <summary>
    /// Returns the first item, or null when there is none; with two items, only the first is
    /// returned.
    /// </summary>
    public ArticleResult? Article => Items.FirstOrDefault();
}

public sealed class ArticleResult
{
    public bool Result { get; init; }
    [JsonPropertyName("A_Name")]
    public string? Name { get; init; }
    [JsonPropertyName("a_code")]
    public string? Code { get; init; }
    public string? OrderCode { get; init; }
    [JsonPropertyName("Sel_Price")]
    public decimal? SalePrice { get; init; }
}

/// <summary>
/// Every property is nullable, so keys missing from the payload stay null instead of taking a
/// default value.
/// </summary>
public sealed class SerialDataResult : HolooCMSResponse
{
    public string? Serial { get; init; }
    public int? AgencyId { get; init; }
    public string? AgencyCode { get; init; }
    public string? AgencyTitle { get; init; }
    public string? SoftwareCode { get; init; }
    public string? SoftwareTitle { get; init; }
    public string? SoftVersion { get; init; }
    public bool? IsNetwork { get; init; }
    public int? UserCount { get; init; }
    public string? GuarantyDate { get; init; }
    public bool? IsDisable { get; init; }
    public bool? IsSpad { get; init; }
    public bool? IsSlm { get; init; }
    public bool? IsConvertToSlm { get; init; }
    public string? NewSlmLock { get; init; }
    public string? PartyName { get; init; }
    public string? PartyFamily { get; init; }
    public string? PartyCity { get; init; }
    public int? PartyCityId { get; init; }
    public string? PartyOstan { get; init; }
    public int? PartyOstanId { get; init; }
    public string? PartyAddress { get; init; }
    public string? PartyTell { get; init; }
    public string? PartyMobile { get; init; }
    public string? PartyJob { get; init; }
    public int? PartyJobId { get; init; }
    public string? PartyNationalCode { get; init; }
    public string? PartyPostcode { get; init; }
    public string? SoftChar { get; init; }
    public string? SoftName { get; init; }
    public string? Comment { get; init; }
    public string? SoftwareJob { get; init; }
    public int? PartyType { get; init; }
    public string? SerialKits { get; init; }
    public string? MaxOrdercode { get; init; }
    public string? MaxFactNum { get; init; }
    public string? S1 { get; init; }
}

public sealed class GetSerialDataResult : HolooCMSResponse
{
    public bool IsValid { get; internal set; }
    public SerialDataResult? SerialInfo { get; internal set; }
}
