using Store.BB.HolooCMS.Internal.Soap;

namespace Store.BB.HolooCMS.Internal.Authentication;

/// <summary>
/// Lets the operation groups call the service without handling the reference ID themselves.
/// </summary>
internal interface IAuthenticatedSoapInvoker
{
    Task<string> InvokeAsync(
        SoapOperation operation,
        IReadOnlyCollection<SoapParameter> parameters,
        CancellationToken cancellationToken);
}
