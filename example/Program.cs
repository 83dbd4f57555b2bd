// The library's short example: one sale, call by call, against the service URI and terminal ID
// given on the command line (the stand-in in stubs/CmsService answers for its seed's serials and
// articles).
using Microsoft.Extensions.DependencyInjection;
using Store.BB.HolooCMS.Dependencies;
using Store.BB.HolooCMS.Exceptions;
using Store.BB.HolooCMS.Models;
using Store.BB.HolooCMS.Services;

var services = new ServiceCollection();
// AddHolooCMS checks the options as it runs, so a relative or non-HTTP URI or a zero terminal ID
// throws ArgumentException here, before any call is made; changes to the options after
// registration have no effect.
services.AddHolooCMS(options =>
{
    // The service URI is the first command-line argument and the terminal ID the second; int.Parse
    // throws if the second is not a whole number.
    options.ServiceUri = new Uri(args[0]);
    options.TerminalId = int.Parse(args[1]);
});
// The single registration resolves the whole client, so each call below first fetches a fresh
// reference ID and then sends its operation.
var cms = services.BuildServiceProvider().GetRequiredService<IHolooCMSService>();

try
{
    // The returned ID is 32 uppercase hex characters, built from the terminal ID and the reference
    // code the service hands out.
    Console.WriteLine($"Reference ID: {await cms.GetReferenceIdAsync()}");

    var serial = await cms.GetSerialDataAsync("S-1001");
    Console.WriteLine($"Serial S-1001: valid {serial.IsValid}, party {serial.SerialInfo?.PartyName}");

    var article = await cms.GetArticleAsync(new GetArticleRequest { ArticleCode = "201", ArticleDate = "1405/09/22" });
    Console.WriteLine($"Article 201: {article.Article?.Name} at {article.Article?.SalePrice}");

    // NewKits is a comma-separated list of kit codes, and the quote's Uuid is what ties the
    // payment and its confirmation below to this quote.
    var quote = await cms.GetPaymentAsync(new GetPaymentRequest { Serial = "S-1001", CompanyId = 1, NewKits = "201,202" });
    Console.WriteLine($"Payment quote {quote.Uuid}: {quote.Article.Count} lines, total {quote.TotalPrice}");

    // The payment names the quote by its Uuid and pays its total as a float; a missing total is
    // sent as 0.
    var payment = await cms.SetPaymentAsync(new SetPaymentRequest
    {
        Uuid = quote.Uuid ?? string.Empty, BillCode = "B-1", AcceptorCode = "ACC-1",
        CardNumber = "6037990000000000", PayablePrice = (float)(quote.TotalPrice ?? 0)
    });
    Console.WriteLine($"Payment: {payment.Result}, order {payment.OrderCode}, {payment.Message}");

    // The confirmation finds the recorded payment by the same Uuid and BillCode pair used above.
    var confirmation = await cms.SetPaymentDependentAsync(
        new SetPaymentDependentRequest { Uuid = quote.Uuid ?? string.Empty, BillCode = "B-1" });
    Console.WriteLine($"Payment confirmation: {confirmation.Result}, order {confirmation.OrderCode}");

    // The order code of this sale is read out of the reply's Message, and stays null when the
    // message lacks the expected order phrase.
    var sale = await cms.SetSalePaymentAsync(new SetSalePaymentRequest
    {
        SoftCode = "101", NewKits = "201", BillCode = "B-2", SiteId = "store",
        Party = new PartyDetails { Name = "Neda", Family = "Rahimi" }, AgencyCode = "AG-1",
        AcceptorCode = "ACC-1", CardNumber = "6037990000000000"
    });
    Console.WriteLine($"Sale with payment: {sale.Result}, serial {sale.Serial}, order {sale.OrderCode}");

    // This sale hangs off the serial the sale above created, or S-1001 when none came back;
    // ResponseKind tells which of the three reply forms arrived.
    var dependent = await cms.SetSaleDependentAsync(new SetSaleDependentRequest
    {
        Invoice = new SaleInvoice { Lines = [new SaleInvoiceLine { SellerId = 1, ProductId = "202", Quantity = 1 }] },
        BillCode = "B-3", SiteId = "store", Serial = sale.Serial ?? "S-1001", AutoFact = 1
    });
    Console.WriteLine($"Dependent sale: {dependent.ResponseKind}, order {dependent.OrderCode}");
}
catch (HolooCMSException exception)
{
    // A timeout surfaces as TimeoutException rather than HolooCMSException, so it is not caught
    // here and ends the program.
    Console.WriteLine($"Service error: {exception.Message}");
}
