/*
 * Builds the SOAP envelope text: an element named after the operation in the service namespace,
 * holding one unqualified child per parameter, wrapped in Envelope and Body with fixed prefixes.
 */
using System.Xml.Linq;

namespace Store.BB.HolooCMS.Internal.Soap;

internal static class SoapEnvelopeBuilder
{
    private static readonly XNamespace ServiceNamespace = "http://WebService/";
    private static readonly XNamespace EnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

    public static string Build(SoapOperation operation, IEnumerable<SoapParameter> parameters)
    {
        var bodyPayload = new XElement(ServiceNamespace + operation.Name);
        foreach (var parameter in parameters)
        {
            // A null Value is written as an empty element, and XElement escapes the text content.
            bodyPayload.Add(new XElement(parameter.Name, parameter.Value ?? string.Empty));
        }

        var envelope = new XElement(
            EnvelopeNamespace + "Envelope",
            new XAttribute(XNamespace.Xmlns + "soapenv", EnvelopeNamespace),
            new XAttribute(XNamespace.Xmlns + "web", ServiceNamespace),
            new XElement(EnvelopeNamespace + "Body", bodyPayload));

        return envelope.ToString(SaveOptions.DisableFormatting);
    }
}
