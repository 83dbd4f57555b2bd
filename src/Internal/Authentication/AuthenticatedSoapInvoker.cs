/*
 * Wraps the SOAP client so that every call first obtains a fresh reference ID and sends it as an
 * extra parameter, which costs one additional service round trip per operation.
 */
using Store.BB.HolooCMS.Internal.Soap;

namespace Store.BB.HolooCMS.Internal.Authentication;

internal sealed class AuthenticatedSoapInvoker(
    ISoapClient soapClient,
    IReferenceIdProvider referenceIdProvider)
    : IAuthenticatedSoapInvoker
{
    private readonly ISoapClient _soapClient = soapClient;
    private readonly IReferenceIdProvider _referenceIdProvider = referenceIdProvider;

    public async Task<string> InvokeAsync(
        SoapOperation operation,
        IReadOnlyCollection<SoapParameter> parameters,
        CancellationToken cancellationToken)
    {
        var referenceId = await _referenceIdProvider
            .GetReferenceIdAsync(cancellationToken);

        // The capacity covers the caller's parameters plus the reference ID. The reference ID goes
        // first, and the caller's parameters follow in their original order.
        var completeParameters = new List<SoapParameter>(parameters.Count + 1)
        {
            new("ReferenceId", referenceId)
        };

        completeParameters.AddRange(parameters);

        return await _soapClient
            .InvokeAsync(operation, completeParameters, cancellationToken);
    }
}
