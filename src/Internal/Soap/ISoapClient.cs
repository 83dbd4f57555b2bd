namespace Store.BB.HolooCMS.Internal.Soap;

/// <summary>
/// The one place that reaches the network, so the reference-ID provider and the invoker share it.
/// </summary>
internal interface ISoapClient
{
    Task<string> InvokeAsync(
        SoapOperation operation,
        IReadOnlyCollection<SoapParameter> parameters,
        CancellationToken cancellationToken);
}
