/*
 * Holds one shared SoapOperation per remote call. The names are sent exactly as written, so their
 * mixed casing matters: the envelope element, the SOAPAction and the expected reply element are
 * all built from them.
 */
namespace Store.BB.HolooCMS.Internal.Soap;

internal static class SoapOperations
{
    public static readonly SoapOperation GetReferenceId = new("GetReferenceId");
    public static readonly SoapOperation SetSalePayment = new("setSalePayment");
    public static readonly SoapOperation SetSaleDependent = new("setSaleDependent");
    public static readonly SoapOperation GetArticle = new("GetArticle");
    public static readonly SoapOperation GetSerialData = new("getSerialData");
    public static readonly SoapOperation GetPayment = new("getPayment");
    public static readonly SoapOperation SetPayment = new("setPayment");
    public static readonly SoapOperation SetPaymentDependent = new("SetPaymentDependent");
}
