/*
 * Derives the SOAPAction and reply element names, so "GetArticle" expects "GetArticleResponse".
 */
namespace Store.BB.HolooCMS.Internal.Soap;

internal sealed record SoapOperation(string Name)
{
    public string Action => $"http://WebService/WebSite/{Name}Request";
    public string ResponseElementName => $"{Name}Response";
}
