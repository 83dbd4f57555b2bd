/*
 * Implements the three payment SOAP operations. Each method validates its request and passes named
 * parameters to the authenticated invoker, which adds the reference ID. It then deserializes the
 * JSON text that the service returns into a result model. No state is held beyond the two injected
 * collaborators.
 */
using System.Globalization;
using Store.BB.HolooCMS.Internal.Authentication;
using Store.BB.HolooCMS.Internal.Serialization;
using Store.BB.HolooCMS.Internal.Soap;
using Store.BB.HolooCMS.Internal.Validation;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Internal.Operations;

internal sealed class PaymentOperations(IAuthenticatedSoapInvoker soapInvoker, IHolooCMSJsonSerializer jsonSerializer)
{
    private readonly IAuthenticatedSoapInvoker _soapInvoker = soapInvoker;
    private readonly IHolooCMSJsonSerializer _jsonSerializer = jsonSerializer;

    public async Task<PaymentResult> GetPaymentAsync(
        GetPaymentRequest request,
        CancellationToken cancellationToken)
    {
        RequestValidator.Validate(request);

        // A caller-supplied ParametersJson is sent verbatim. Only when it is null is the params
        // value built from IsLogin, as invariant-culture text, and ValidCode.
        var paymentParameters = request.ParametersJson
            ?? _jsonSerializer.Serialize(new PaymentParameters(
                request.IsLogin.ToString(CultureInfo.InvariantCulture),
                request.ValidCode));

        // Parameter names and their casing, such as isNeedCD and params, are sent exactly as
        // written. IsRenewal and NeedCd are converted to 1 or 0, while IsNewVersion and
        // Installment are handed to SoapParameter.From directly.
        var rawResponse = await _soapInvoker
            .InvokeAsync(
                SoapOperations.GetPayment,
                [
                    new SoapParameter("Serial", request.Serial),
                    SoapParameter.From("CompanyId", request.CompanyId),
                    SoapParameter.From("IsTamdid", request.IsRenewal ? 1 : 0),
                    SoapParameter.From("IsNewVer", request.IsNewVersion),
                    new SoapParameter("NewKits", request.NewKits),
                    SoapParameter.From("isNeedCD", request.NeedCd ? 1 : 0),
                    new SoapParameter("params", paymentParameters),
                    SoapParameter.From("Installment", request.Installment)
                ],
                cancellationToken);

        return _jsonSerializer.Deserialize<PaymentResult>(
            SoapOperations.GetPayment,
            rawResponse);
    }

    public async Task<ServiceOperationResult> SetPaymentAsync(
        SetPaymentRequest request,
        CancellationToken cancellationToken)
    {
        RequestValidator.Validate(request);

        // Sends the card, fee and payable amount for a bill. The response is read as the shared
        // ServiceOperationResult, just as in SetPaymentDependent.
        var rawResponse = await _soapInvoker
            .InvokeAsync(
                SoapOperations.SetPayment,
                [
                    new SoapParameter("uuid", request.Uuid),
                    new SoapParameter("billCode", request.BillCode),
                    SoapParameter.From("Installment", request.Installment),
                    new SoapParameter("AcceptorCode", request.AcceptorCode),
                    SoapParameter.From("Fee", request.Fee),
                    new SoapParameter("CardNumber", request.CardNumber),
                    SoapParameter.From("PayAblePrice", request.PayablePrice)
                ],
                cancellationToken);

        return _jsonSerializer.Deserialize<ServiceOperationResult>(
            SoapOperations.SetPayment,
            rawResponse);
    }

    public async Task<ServiceOperationResult> SetPaymentDependentAsync(
        SetPaymentDependentRequest request,
        CancellationToken cancellationToken)
    {
        RequestValidator.Validate(request);

        // Only uuid and billCode are sent, in addition to the reference ID that the invoker
        // prepends.
        var rawResponse = await _soapInvoker
            .InvokeAsync(
                SoapOperations.SetPaymentDependent,
                [
                    new SoapParameter("uuid", request.Uuid),
                    new SoapParameter("billCode", request.BillCode)
                ],
                cancellationToken);

        return _jsonSerializer.Deserialize<ServiceOperationResult>(
            SoapOperations.SetPaymentDependent,
            rawResponse);
    }

    /// <summary>
    /// This is the default shape of the params JSON. Both members are strings, so IsLogin is
    /// serialized as text rather than as a JSON boolean.
    /// </summary>
    private sealed record PaymentParameters(string IsLogin, string ValidCode);
}
