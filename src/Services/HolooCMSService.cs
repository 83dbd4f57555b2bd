/*
 * Public entry point that wires one SOAP client, one JSON serializer and one reference-id provider
 * into three operation groups, then forwards each call to the group that owns it. The constructor
 * builds everything once from the validated options, so all operations share the same HttpClient
 * and provider. Authenticated calls go through an invoker that holds both the SOAP client and the
 * provider, while the reference code and id are read straight from the provider.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Store.BB.HolooCMS.Configuration;
using Store.BB.HolooCMS.Internal.Authentication;
using Store.BB.HolooCMS.Internal.Operations;
using Store.BB.HolooCMS.Internal.Serialization;
using Store.BB.HolooCMS.Internal.Soap;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Services;

public sealed class HolooCMSService : IHolooCMSService
{
    private readonly IReferenceIdProvider _referenceIdProvider;
    private readonly SalesOperations _salesOperations;
    private readonly CatalogOperations _catalogOperations;
    private readonly PaymentOperations _paymentOperations;

    public HolooCMSService(HttpClient httpClient, HolooCMSOptions options)
    {
        // Fails fast on a null client before any dependent object is created.
        ArgumentNullException.ThrowIfNull(httpClient);

        // Everything below receives the returned options, not the caller's argument.
        var validatedOptions = HolooCMSOptionsValidator.ValidateAndClone(options);
        ISoapClient soapClient = new SoapClient(httpClient, validatedOptions);
        IHolooCMSJsonSerializer jsonSerializer = new HolooCMSJsonSerializer();
        // Kept in a field and also passed to the invoker, so direct reference lookups and
        // authenticated calls use the same provider instance.
        _referenceIdProvider = new ReferenceIdProvider(soapClient, validatedOptions);
        IAuthenticatedSoapInvoker invoker = new AuthenticatedSoapInvoker(soapClient, _referenceIdProvider);
        // The three groups share one invoker and one serializer.
        _salesOperations = new SalesOperations(invoker, jsonSerializer);
        _catalogOperations = new CatalogOperations(invoker, jsonSerializer);
        _paymentOperations = new PaymentOperations(invoker, jsonSerializer);
    }

    /// <summary>
    /// Each public method is a one-line forward that passes along the caller's cancellation token.
    /// </summary>
    public Task<string> GetReferenceCodeAsync(CancellationToken cancellationToken = default) =>
        _referenceIdProvider.GetReferenceCodeAsync(cancellationToken);

    public Task<string> GetReferenceIdAsync(CancellationToken cancellationToken = default) =>
        _referenceIdProvider.GetReferenceIdAsync(cancellationToken);

    public Task<SetSalePaymentResult> SetSalePaymentAsync(SetSalePaymentRequest request, CancellationToken cancellationToken = default) =>
        _salesOperations.SetSalePaymentAsync(request, cancellationToken);

    public Task<SetSaleDependentResult> SetSaleDependentAsync(SetSaleDependentRequest request, CancellationToken cancellationToken = default) =>
        _salesOperations.SetSaleDependentAsync(request, cancellationToken);

    public Task<ArticleResponse> GetArticleAsync(GetArticleRequest request, CancellationToken cancellationToken = default) =>
        _catalogOperations.GetArticleAsync(request, cancellationToken);

    public Task<GetSerialDataResult> GetSerialDataAsync(string serial, CancellationToken cancellationToken = default) =>
        _catalogOperations.GetSerialDataAsync(serial, cancellationToken);

    public Task<PaymentResult> GetPaymentAsync(GetPaymentRequest request, CancellationToken cancellationToken = default) =>
        _paymentOperations.GetPaymentAsync(request, cancellationToken);

    public Task<ServiceOperationResult> SetPaymentAsync(SetPaymentRequest request, CancellationToken cancellationToken = default) =>
        _paymentOperations.SetPaymentAsync(request, cancellationToken);

    public Task<ServiceOperationResult> SetPaymentDependentAsync(SetPaymentDependentRequest request, CancellationToken cancellationToken = default) =>
        _paymentOperations.SetPaymentDependentAsync(request, cancellationToken);
}
