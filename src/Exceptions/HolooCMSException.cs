/*
 * Defines the exceptions the HoloocMS client raises: a base type that callers can catch for any
 * failure, one subtype for SOAP faults reported by the service, and one for responses that cannot
 * be interpreted. Both subtypes have internal constructors, so only the library creates them, and
 * each records the operation name.
 */
using System.Net;

namespace Store.BB.HolooCMS.Exceptions;

public class HolooCMSException : Exception
{
    public HolooCMSException(string message)
        : base(message)
    {
    }

    public HolooCMSException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

public sealed class HolooCMSSoapException : HolooCMSException
{
    /// <summary>
    /// The message is built from the fault text and falls back to "Unknown SOAP fault" when
    /// faultMessage is null; the fault code, detail and HTTP status remain available as properties.
    /// </summary>
    internal HolooCMSSoapException(
        string operationName,
        string faultCode,
        string? faultMessage,
        string? detail,
        HttpStatusCode statusCode)
        : base($"SOAP operation '{operationName}' failed: {faultMessage ?? "Unknown SOAP fault"}")
    {
        OperationName = operationName;
        FaultCode = faultCode;
        FaultMessage = faultMessage;
        Detail = detail;
        StatusCode = statusCode;
    }

    public string OperationName { get; }

    public string FaultCode { get; }

    public string? FaultMessage { get; }

    public string? Detail { get; }

    public HttpStatusCode StatusCode { get; }
}

public sealed class HolooCMSProtocolException : HolooCMSException
{
    internal HolooCMSProtocolException(
        string operationName,
        string message,
        string? rawResponse = null)
        : base($"SOAP operation '{operationName}' returned an invalid response: {message}")
    {
        OperationName = operationName;
        RawResponse = rawResponse;
    }

    internal HolooCMSProtocolException(
        string operationName,
        string message,
        string? rawResponse,
        Exception innerException)
        : base($"SOAP operation '{operationName}' returned an invalid response: {message}",
            innerException)
    {
        OperationName = operationName;
        RawResponse = rawResponse;
    }

    public string OperationName { get; }

    /// <summary>
    /// Holds the response text that could not be interpreted, or null when the thrower did not
    /// supply it.
    /// </summary>
    public string? RawResponse { get; }
}
