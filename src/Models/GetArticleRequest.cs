/*
 * Article lookup input; the code and the date both default to empty strings.
 */
namespace Store.BB.HolooCMS.Models;

public sealed class GetArticleRequest
{
    public string ArticleCode { get; init; } = string.Empty;
    public string ArticleDate { get; init; } = string.Empty;
}
