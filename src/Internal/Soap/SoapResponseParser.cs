/*
 * Extracts the text of the return value from a SOAP reply. Parse reads the payload as XML and
 * finds the envelope Body, raises any SOAP Fault as a HolooCMSSoapException, and then rejects any
 * remaining non-success HTTP status. Finally it returns the text of the return element inside the
 * operation's response element. Faults are checked before the status, so an error status that
 * carries a fault reports the fault details.
 */
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Store.BB.HolooCMS.Exceptions;

namespace Store.BB.HolooCMS.Internal.Soap;

internal static class SoapResponseParser
{
    private static readonly XNamespace EnvelopeNamespace =
        "http://schemas.xmlsoap.org/soap/envelope/";

    public static string Parse(
        SoapOperation operation,
        HttpStatusCode statusCode,
        bool isSuccessStatusCode,
        string payload)
    {
        var document = ParseXml(operation, statusCode, payload);
        // The Body lookup is namespace-qualified, while the response, return and Fault children
        // below match by local name only.
        var body = document.Descendants(EnvelopeNamespace + "Body").FirstOrDefault()
            ?? throw new HolooCMSProtocolException(operation.Name, "The SOAP Body element is missing.", payload);

        ThrowIfFault(operation, statusCode, body);

        if (!isSuccessStatusCode)
        {
            throw new HolooCMSProtocolException(
                operation.Name,
                $"The endpoint returned HTTP {(int)statusCode} ({statusCode}) without a SOAP fault.",
                payload);
        }

        var responseElement = body.Elements()
            .FirstOrDefault(element => element.Name.LocalName == operation.ResponseElementName);
        var returnElement = responseElement?.Elements()
            .FirstOrDefault(element => element.Name.LocalName == "return");

        // Value joins all descendant text, so an empty return element yields an empty string
        // rather than an error.
        return returnElement?.Value ?? throw new HolooCMSProtocolException(
            operation.Name,
            "The return element is missing.",
            payload);
    }

    private static XDocument ParseXml(SoapOperation operation, HttpStatusCode statusCode, string payload)
    {
        try
        {
            // PreserveWhitespace keeps leading and trailing spaces in the returned text.
            return XDocument.Parse(payload, LoadOptions.PreserveWhitespace);
        }
        catch (Exception exception) when (exception is ArgumentException or XmlException)
        {
            throw new HolooCMSProtocolException(
                operation.Name,
                $"HTTP {(int)statusCode} did not contain valid SOAP XML.",
                payload,
                exception);
        }
    }

    private static void ThrowIfFault(
        SoapOperation operation,
        HttpStatusCode statusCode,
        XElement body)
    {
        var fault = body.Elements().FirstOrDefault(element => element.Name.LocalName == "Fault");
        if (fault is null)
        {
            return;
        }

        throw new HolooCMSSoapException(
            operation.Name,
            GetChildValue(fault, "faultcode"),
            GetChildValue(fault, "faultstring"),
            GetChildValue(fault, "detail"),
            statusCode);
    }

    private static string? GetChildValue(XElement element, string childName)
    {
        // Returns null when the child is absent, so the fault code, fault string or detail may
        // reach the exception as null.
        return element.Elements()
            .FirstOrDefault(child => child.Name.LocalName == childName)
            ?.Value;
    }
}
