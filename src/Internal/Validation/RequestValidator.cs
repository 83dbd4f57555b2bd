/*
 * Checks request models before they are sent. Each method throws ArgumentNullException for null
 * objects, ArgumentException for null, empty or whitespace strings, and
 * ArgumentOutOfRangeException for numbers out of range. Checks run in order and stop at the first
 * failure.
 */
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Internal.Validation;

internal static class RequestValidator
{
    public static void Validate(SetSalePaymentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(request.Party);
        Require(request.SoftCode, nameof(request.SoftCode));
        Require(request.BillCode, nameof(request.BillCode));
        Require(request.SiteId, nameof(request.SiteId));
        Require(request.AcceptorCode, nameof(request.AcceptorCode));
        Require(request.CardNumber, nameof(request.CardNumber));
        RequirePositive(request.Tip, nameof(request.Tip));
    }

    public static void Validate(SetSaleDependentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(request.Invoice);
        ArgumentNullException.ThrowIfNull(request.Party);
        Require(request.BillCode, nameof(request.BillCode));
        Require(request.SiteId, nameof(request.SiteId));
        Require(request.Serial, nameof(request.Serial));
        RequirePositive(request.AutoFact, nameof(request.AutoFact));
        RequirePositive(request.Tip, nameof(request.Tip));

        // An empty line list is rejected here, since the loop below would otherwise find nothing
        // to check and pass.
        if (request.Invoice.Lines.Count == 0)
        {
            throw new ArgumentException("At least one invoice line is required.", nameof(request));
        }

        foreach (var line in request.Invoice.Lines)
        {
            // A null entry in Lines throws ArgumentNullException with "line" as the parameter
            // name.
            ArgumentNullException.ThrowIfNull(line);
            RequirePositive(line.SellerId, nameof(line.SellerId));
            Require(line.ProductId, nameof(line.ProductId));
            RequirePositive(line.Quantity, nameof(line.Quantity));
        }
    }

    /// <summary>
    /// ArticleDate is not checked, so it may be blank.
    /// </summary>
    public static void Validate(GetArticleRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        Require(request.ArticleCode, nameof(request.ArticleCode));
    }

    public static void Validate(GetPaymentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        Require(request.Serial, nameof(request.Serial));
        RequirePositive(request.CompanyId, nameof(request.CompanyId));
        // Installment may be 0 but not negative.
        RequireNotNegative(request.Installment, nameof(request.Installment));
        // ValidCode is required only when ParametersJson is null, so an empty ParametersJson
        // string still skips the ValidCode check.
        if (request.ParametersJson is null)
        {
            Require(request.ValidCode, nameof(request.ValidCode));
        }
    }

    public static void Validate(SetPaymentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        Require(request.Uuid, nameof(request.Uuid));
        Require(request.BillCode, nameof(request.BillCode));
        Require(request.AcceptorCode, nameof(request.AcceptorCode));
        Require(request.CardNumber, nameof(request.CardNumber));
        RequireNotNegative(request.Installment, nameof(request.Installment));
    }

    public static void Validate(SetPaymentDependentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        Require(request.Uuid, nameof(request.Uuid));
        Require(request.BillCode, nameof(request.BillCode));
    }

    public static void ValidateSerial(string serial)
    {
        Require(serial, nameof(serial));
    }

    /// <summary>
    /// The name passed in becomes ParamName on the exception, for example "BillCode" rather than
    /// "request".
    /// </summary>
    private static void Require(string? value, string parameterName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(value, parameterName);
    }

    private static void RequirePositive(int value, string parameterName)
    {
        // Zero and negative values both throw, so a Quantity of 0 fails and 1 passes.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(value, parameterName);
    }

    private static void RequireNotNegative(int value, string parameterName)
    {
        // Zero passes, and only values below zero throw.
        ArgumentOutOfRangeException.ThrowIfNegative(value, parameterName);
    }
}
