/*
 * Asks the service for a reference code for the configured terminal, then turns that code, the
 * terminal ID and the options into a reference ID through ReferenceIdGenerator.
 */
using Store.BB.HolooCMS.Configuration;
using Store.BB.HolooCMS.Internal.Soap;

namespace Store.BB.HolooCMS.Internal.Authentication;

internal sealed class ReferenceIdProvider(
    ISoapClient soapClient,
    HolooCMSOptions options)
    : IReferenceIdProvider
{
    private readonly ISoapClient _soapClient = soapClient;
    private readonly HolooCMSOptions _options = options;

    public Task<string> GetReferenceCodeAsync(CancellationToken cancellationToken)
    {
        // Calls the SOAP client directly, because going through the authenticated invoker here
        // would call back into this provider.
        return _soapClient.InvokeAsync(SoapOperations.GetReferenceId,
            [SoapParameter.From("TerminalId", _options.TerminalId)], cancellationToken);
    }

    public async Task<string> GetReferenceIdAsync(CancellationToken cancellationToken)
    {
        var referenceCode = await GetReferenceCodeAsync(cancellationToken);

        return ReferenceIdGenerator.Create(_options.TerminalId, referenceCode, _options);
    }
}
