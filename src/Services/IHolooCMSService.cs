using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Services;

/// <summary>
/// The whole client, made of the four narrower interfaces so that a caller can depend on only the
/// part it uses; AddHolooCMS resolves each of them through this one registration.
/// </summary>
public interface IHolooCMSService :
    IHolooCMSReferenceService,
    IHolooCMSSalesService,
    IHolooCMSCatalogService,
    IHolooCMSPaymentService;

/// <summary>Reference codes and the reference IDs made from them.</summary>
public interface IHolooCMSReferenceService
{
    Task<string> GetReferenceCodeAsync(CancellationToken cancellationToken = default);

    Task<string> GetReferenceIdAsync(CancellationToken cancellationToken = default);
}

/// <summary>Sales placed with the service, with or without a payment of their own.</summary>
public interface IHolooCMSSalesService
{
    Task<SetSalePaymentResult> SetSalePaymentAsync(SetSalePaymentRequest request, CancellationToken cancellationToken = default);

    Task<SetSaleDependentResult> SetSaleDependentAsync(SetSaleDependentRequest request, CancellationToken cancellationToken = default);
}

/// <summary>Article and serial lookups.</summary>
public interface IHolooCMSCatalogService
{
    Task<ArticleResponse> GetArticleAsync(GetArticleRequest request, CancellationToken cancellationToken = default);

    Task<GetSerialDataResult> GetSerialDataAsync(string serial, CancellationToken cancellationToken = default);
}

/// <summary>Payment quotes, and the recording and confirming of payments.</summary>
public interface IHolooCMSPaymentService
{
    Task<PaymentResult> GetPaymentAsync(GetPaymentRequest request, CancellationToken cancellationToken = default);

    Task<ServiceOperationResult> SetPaymentAsync(SetPaymentRequest request, CancellationToken cancellationToken = default);

    Task<ServiceOperationResult> SetPaymentDependentAsync(SetPaymentDependentRequest request, CancellationToken cancellationToken = default);
}
