/*
 * Implements the two sales SOAP operations and the response parsing they need. SetSalePaymentAsync
 * reads a JSON result and then extracts an order code from its message text. SetSaleDependentAsync
 * receives a reply that may be a bare order number, an error line or JSON, so SalesResponseParser
 * classifies it. The parser is static and stateless, and both operations route their calls through
 * the authenticated invoker.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Store.BB.HolooCMS.Internal.Authentication;
using Store.BB.HolooCMS.Internal.Serialization;
using Store.BB.HolooCMS.Internal.Soap;
using Store.BB.HolooCMS.Internal.Validation;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Internal.Operations;

internal sealed class SalesOperations(IAuthenticatedSoapInvoker soapInvoker, IHolooCMSJsonSerializer jsonSerializer)
{
    private readonly IAuthenticatedSoapInvoker _soapInvoker = soapInvoker;
    private readonly IHolooCMSJsonSerializer _jsonSerializer = jsonSerializer;

    public async Task<SetSalePaymentResult> SetSalePaymentAsync(
        SetSalePaymentRequest request,
        CancellationToken cancellationToken)
    {
        RequestValidator.Validate(request);

        var rawResponse = await _soapInvoker
            .InvokeAsync(
                SoapOperations.SetSalePayment,
                [
                    new SoapParameter("referenceId", request.ReferenceId),
                    new SoapParameter("softcode", request.SoftCode),
                    new SoapParameter("newKits", request.NewKits),
                    new SoapParameter("billCode", request.BillCode),
                    new SoapParameter("siteId", request.SiteId),
                    new SoapParameter("party", _jsonSerializer.Serialize(request.Party)),
                    new SoapParameter("AgencyCode", request.AgencyCode),
                    SoapParameter.From("Tip", request.Tip),
                    new SoapParameter("AcceptorCode", request.AcceptorCode),
                    SoapParameter.From("Fee", request.Fee),
                    new SoapParameter("CardNumber", request.CardNumber)
                ],
                cancellationToken);

        var result = _jsonSerializer.Deserialize<SetSalePaymentResult>(
            SoapOperations.SetSalePayment,
            rawResponse);

        // OrderCode is derived rather than deserialized. It stays null unless the message contains
        // the order phrase followed by digits.
        result.OrderCode = SalesResponseParser.TryParseOrderCode(result.Message);
        return result;
    }

    public async Task<SetSaleDependentResult> SetSaleDependentAsync(
        SetSaleDependentRequest request,
        CancellationToken cancellationToken)
    {
        RequestValidator.Validate(request);

        var rawResponse = await _soapInvoker
            .InvokeAsync(
                SoapOperations.SetSaleDependent,
                [
                    new SoapParameter("invoice", _jsonSerializer.Serialize(request.Invoice)),
                    new SoapParameter("billCode", request.BillCode),
                    new SoapParameter("siteId", request.SiteId),
                    new SoapParameter("party", _jsonSerializer.Serialize(request.Party)),
                    new SoapParameter("serial", request.Serial),
                    new SoapParameter("uuid", request.Uuid),
                    SoapParameter.From("Autofact", request.AutoFact),
                    SoapParameter.From("Tip", request.Tip)
                ],
                cancellationToken);

        return SalesResponseParser.ParseDependentResponse(rawResponse, _jsonSerializer);
    }
}

internal static partial class SalesResponseParser
{
    /// <summary>
    /// Returns the digits of the first match, so a message containing the phrase followed by 4521
    /// yields "4521". Null, empty or whitespace messages and messages with no match yield null.
    /// </summary>
    public static string? TryParseOrderCode(string? message)
    {
        if (string.IsNullOrWhiteSpace(message))
        {
            return null;
        }

        var match = OrderCodePattern().Match(message);
        return match.Success
            ? match.Groups["orderCode"].Value
            : null;
    }

    /// <summary>
    /// Tries three response shapes in order: bare digits, an error line, then JSON. For example, "
    /// 98765 " becomes a success with OrderCode "98765", while RawResponse keeps the untrimmed
    /// text.
    /// </summary>
    public static SetSaleDependentResult ParseDependentResponse(
        string rawResponse,
        IHolooCMSJsonSerializer jsonSerializer)
    {
        var responseValue = rawResponse.Trim();

        if (IsOrderCode(responseValue))
        {
            return new SetSaleDependentResult
            {
                Result = true,
                ResponseKind = SetSaleDependentResponseKind.Success,
                OrderCode = responseValue,
                RawResponse = rawResponse
            };
        }

        // Matches text such as "Error 17 :: bill not found" regardless of case, which gives
        // ErrorCode 17 and Message "bill not found". The message part may be empty.
        var serviceError = ServiceErrorPattern().Match(responseValue);
        if (serviceError.Success)
        {
            // The regex already guarantees ASCII digits, so parsing fails only on overflow; for
            // example, 99999999999 exceeds int.MaxValue.
            if (!int.TryParse(
                    serviceError.Groups["errorCode"].Value,
                    NumberStyles.None,
                    CultureInfo.InvariantCulture,
                    out var errorCode))
            {
                throw InvalidDependentResponse(rawResponse,
                    "The service error code is outside the supported integer range.");
            }

            return new SetSaleDependentResult
            {
                Result = false,
                ResponseKind = SetSaleDependentResponseKind.ServiceError,
                ErrorCode = errorCode,
                Message = serviceError.Groups["message"].Value.Trim(),
                RawResponse = rawResponse
            };
        }

        // The untrimmed raw text is deserialized here. A JSON reply is accepted only as a business
        // error, because successes arrive as bare order numbers.
        var result = jsonSerializer.Deserialize<SetSaleDependentResult>(SoapOperations.SetSaleDependent, rawResponse);

        if (result.Result)
        {
            throw InvalidDependentResponse(rawResponse,
                "A successful response must contain a numeric order code.");
        }

        result.ResponseKind = SetSaleDependentResponseKind.BusinessError;

        return result;
    }

    private static bool IsOrderCode(string value)
    {
        // char.IsAsciiDigit accepts only 0 to 9, so digits from other scripts fall through to the
        // later checks.
        return !string.IsNullOrWhiteSpace(value) && value.All(char.IsAsciiDigit);
    }

    private static Exceptions.HolooCMSProtocolException InvalidDependentResponse(string rawResponse, string message)
    {
        return new Exceptions.HolooCMSProtocolException(SoapOperations.SetSaleDependent.Name, message,
            rawResponse);
    }

    /// <summary>
    /// The pattern is anchored to the whole trimmed response. Because '.' does not match line
    /// breaks, a multi-line message fails this match and goes on to the JSON deserializer.
    /// </summary>
    [GeneratedRegex(@"^error\s+(?<errorCode>[0-9]+)\s*::\s*(?<message>.*)$",
        RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex ServiceErrorPattern();

    /// <summary>
    /// Matches a fixed three-word phrase, then whitespace and a run of ASCII digits captured as
    /// orderCode, anywhere in the text.
    /// </summary>
    [GeneratedRegex(@"سفارش\s+با\s+شماره\s+(?<orderCode>[0-9]+)", RegexOptions.CultureInvariant)]
    private static partial Regex OrderCodePattern();
}
