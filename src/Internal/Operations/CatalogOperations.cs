/*
 * Runs the two catalog calls, fetching articles and looking up a serial, and each follows the same
 * order. It validates the input, sends the named SOAP operation with its parameters through the
 * injected invoker, and then hands the string reply to the JSON serializer. Validation comes
 * first, so bad input throws before any request goes out.
 */
using Store.BB.HolooCMS.Internal.Authentication;
using Store.BB.HolooCMS.Internal.Serialization;
using Store.BB.HolooCMS.Internal.Soap;
using Store.BB.HolooCMS.Internal.Validation;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Internal.Operations;

internal sealed class CatalogOperations
{
    private readonly IAuthenticatedSoapInvoker _soapInvoker;
    private readonly IHolooCMSJsonSerializer _jsonSerializer;

    public CatalogOperations(
        IAuthenticatedSoapInvoker soapInvoker,
        IHolooCMSJsonSerializer jsonSerializer)
    {
        _soapInvoker = soapInvoker;
        _jsonSerializer = jsonSerializer;
    }

    public async Task<ArticleResponse> GetArticleAsync(
        GetArticleRequest request,
        CancellationToken cancellationToken)
    {
        RequestValidator.Validate(request);

        var response = await _soapInvoker.InvokeAsync(
            SoapOperations.GetArticle,
            [
                new SoapParameter("ArticleDate", request.ArticleDate),
                new SoapParameter("ArticleCode", request.ArticleCode)
            ],
            cancellationToken);

        // Uses the article-specific deserializer, which accepts either a single object or an array
        // and always yields a list.
        return _jsonSerializer.DeserializeArticles(SoapOperations.GetArticle, response);
    }

    public async Task<GetSerialDataResult> GetSerialDataAsync(
        string serial,
        CancellationToken cancellationToken)
    {
        RequestValidator.ValidateSerial(serial);

        var response = await _soapInvoker.InvokeAsync(
            SoapOperations.GetSerialData,
            [new SoapParameter("serial", serial)],
            cancellationToken);

        var serialData = _jsonSerializer.Deserialize<SerialDataResult>(
            SoapOperations.GetSerialData,
            response);

        // A blank Serial in the reply marks the serial as unknown, so SerialInfo is left null, but
        // the raw reply is still returned.
        var isValid = !string.IsNullOrWhiteSpace(serialData.Serial);
        return new GetSerialDataResult
        {
            IsValid = isValid,
            SerialInfo = isValid ? serialData : null,
            RawResponse = response
        };
    }
}
