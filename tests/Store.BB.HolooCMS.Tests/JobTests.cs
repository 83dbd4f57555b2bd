/*
 * Drives each public operation of the client once against SoapHandler, which records every SOAP
 * request and answers with the text the test supplies. Each client is built through Provider, so
 * registration and the reference-ID step run as they do for a caller. AssertSent then checks the
 * exact names, order and text of the parameters sent after ReferenceId, and the asserts check how
 * the reply was read into the result.
 */
using Microsoft.Extensions.DependencyInjection;
using Store.BB.HolooCMS.Configuration;
using Store.BB.HolooCMS.Models;
using Store.BB.HolooCMS.Services;

namespace Store.BB.HolooCMS.Tests;

/// <summary>One test for each job of the library, through AddHolooCMS as a caller registers it.</summary>
public sealed class JobTests
{
    /// <summary>
    /// A sale message that holds the library's order phrase followed by 4512; the sale-with-payment
    /// test expects exactly those digits back as the order code.
    /// </summary>
    private const string SaleMessage = "ثبت شد. سفارش با شماره 4512 ثبت گردید";

    [Fact]
    public async Task Register_ResolvesEveryInterface_WithOptionsCopiedAtRegistration()
    {
        var handler = new SoapHandler();
        HolooCMSOptions? callerOptions = null;
        // Provider hands the configure callback the very options object AddHolooCMS was given, and
        // the test keeps a reference to it.
        var provider = handler.Provider(options => callerOptions = options);
        // Changing TerminalId after registration must not reach the requests: the call below still
        // sends 7.
        callerOptions!.TerminalId = 99;

        Assert.NotNull(provider.GetRequiredService<IHolooCMSService>());
        Assert.NotNull(provider.GetRequiredService<IHolooCMSSalesService>());
        Assert.NotNull(provider.GetRequiredService<IHolooCMSCatalogService>());
        Assert.NotNull(provider.GetRequiredService<IHolooCMSPaymentService>());
        // GetReferenceCodeAsync sends only TerminalId, so it is the one recorded call.
        await provider.GetRequiredService<IHolooCMSReferenceService>().GetReferenceCodeAsync();
        Assert.Equal([("TerminalId", "7")], handler.Calls.Single().Parameters);
    }

    [Fact]
    public async Task ReferenceId_IsTheMd5OfTheServiceCode()
    {
        var handler = new SoapHandler();
        var client = handler.Client();

        // The handler answers every GetReferenceId with 777, so the code comes back unchanged.
        Assert.Equal(SoapHandler.ReferenceCode, await client.GetReferenceCodeAsync());
        var referenceId = await client.GetReferenceIdAsync();

        // The SOAPAction header carries the action URI inside double quotes.
        Assert.Equal("\"http://WebService/WebSite/GetReferenceIdRequest\"", handler.Calls[0].Action);
        Assert.Matches("^[0-9A-F]{32}$", referenceId);
        // The ID is ReferenceIdGenerator.Create over terminal 7 and code 777, and changing only
        // the code to 778 must give another ID.
        Assert.Equal(ReferenceIdGenerator.Create(SoapHandler.TerminalId, SoapHandler.ReferenceCode), referenceId);
        Assert.NotEqual(referenceId, ReferenceIdGenerator.Create(SoapHandler.TerminalId, "778"));
    }

    /// <summary>
    /// The service may answer with one object or with an array of them; both are read into Items,
    /// and Article takes the first item's name and price.
    /// </summary>
    [Theory]
    [InlineData("""{"Result":true,"A_Name":"Kit","a_code":"A1","Sel_Price":250}""", 1)]
    [InlineData("""[{"Result":true,"A_Name":"Kit","a_code":"A1","Sel_Price":250},{"a_code":"A2"}]""", 2)]
    public async Task Article_ObjectOrArrayReply_GivesItems(string reply, int count)
    {
        var handler = new SoapHandler(reply);

        var response = await handler.Client().GetArticleAsync(
            new GetArticleRequest { ArticleCode = "A1", ArticleDate = "1405/01/01" });

        // ArticleDate goes before ArticleCode, and AssertSent compares the whole parameter list in
        // order.
        handler.AssertSent("GetArticle", ("ArticleDate", "1405/01/01"), ("ArticleCode", "A1"));
        Assert.Equal(count, response.Items.Count);
        Assert.Equal("Kit", response.Article!.Name);
        Assert.Equal(250m, response.Article.SalePrice);
        // RawResponse keeps the reply text exactly as received.
        Assert.Equal(reply, response.RawResponse);
    }

    [Fact]
    public async Task Serial_KnownAndUnknown()
    {
        var handler = new SoapHandler("""{"Serial":"S-1","SoftwareCode":"101","PartyName":"Sara"}""");
        var known = await handler.Client().GetSerialDataAsync("S-1");

        handler.AssertSent("getSerialData", ("serial", "S-1"));
        Assert.True(known.IsValid);
        Assert.Equal("Sara", known.SerialInfo!.PartyName);

        // An empty JSON object means the serial is unknown: IsValid is false and SerialInfo is
        // null, with no exception.
        var unknown = await new SoapHandler("{}").Client().GetSerialDataAsync("S-9");
        Assert.False(unknown.IsValid);
        Assert.Null(unknown.SerialInfo);
    }

    [Fact]
    public async Task PaymentQuote_SendsTheRequestAndReadsTheQuote()
    {
        // TotalPrice arrives as the string "300" but reads as the decimal 300, and the line field
        // qty maps to Quantity.
        var handler = new SoapHandler("""
            {"Result":true,"Uuid":"u-1","SumPrice":300,"TotalPrice":"300",
             "SerialInfo":{"Serial":"S-1"},"Article":[{"Title":"Kit","qty":1,"Price":300}]}
            """);

        var quote = await handler.Client().GetPaymentAsync(new GetPaymentRequest
        {
            Serial = "S-1", CompanyId = 3, IsRenewal = true, NewKits = "A1,A2", Installment = 2
        });

        // IsRenewal true is sent as IsTamdid "1", while the fields the request left unset go out
        // with their defaults in the forms shown, each boolean in its own spelling.
        handler.AssertSent("getPayment", ("Serial", "S-1"), ("CompanyId", "3"), ("IsTamdid", "1"),
            ("IsNewVer", "false"), ("NewKits", "A1,A2"), ("isNeedCD", "0"),
            ("params", """{"IsLogin":"False","ValidCode":"T05144"}"""), ("Installment", "2"));
        Assert.True(quote.Result);
        Assert.Equal("u-1", quote.Uuid);
        Assert.Equal(300m, quote.TotalPrice);
        Assert.Equal("S-1", quote.SerialInfo!.Serial);
        Assert.Equal(1, Assert.Single(quote.Article).Quantity);
    }

    [Fact]
    public async Task RecordPayment_ReadsResultMessageAndOrderCode()
    {
        var handler = new SoapHandler("""{"Result":true,"Message":"ok","OrderCode":"55"}""");

        var result = await handler.Client().SetPaymentAsync(new SetPaymentRequest
        {
            Uuid = "u-1", BillCode = "B1", Installment = 0, AcceptorCode = "AC", Fee = 1.5f,
            CardNumber = "6037", PayablePrice = 300
        });

        // Fee 1.5f is written as "1.5" and PayablePrice 300 as "300", in the same order as the
        // request's fields.
        handler.AssertSent("setPayment", ("uuid", "u-1"), ("billCode", "B1"), ("Installment", "0"),
            ("AcceptorCode", "AC"), ("Fee", "1.5"), ("CardNumber", "6037"), ("PayAblePrice", "300"));
        Assert.True(result.Result);
        Assert.Equal("ok", result.Message);
        // OrderCode comes as the string "55" and is read as the number 55.
        Assert.Equal(55, result.OrderCode);
    }

    [Fact]
    public async Task ConfirmPayment_ReadsTheResult()
    {
        var handler = new SoapHandler("""{"Result":false,"Message":"no payment"}""");

        var result = await handler.Client().SetPaymentDependentAsync(
            new SetPaymentDependentRequest { Uuid = "u-1", BillCode = "B1" });

        handler.AssertSent("SetPaymentDependent", ("uuid", "u-1"), ("billCode", "B1"));
        Assert.False(result.Result);
        Assert.Equal("no payment", result.Message);
    }

    [Fact]
    public async Task SaleWithPayment_ReadsTheOrderCodeOutOfTheMessage()
    {
        // The triple-dollar raw string lets the triple braces insert SaleMessage while the single
        // braces stay JSON.
        var handler = new SoapHandler(
            $$$"""{"Result":true,"Serial":"S-2","Message":"{{{SaleMessage}}}","SerialInfo":{"Serial":"S-2"}}""");

        var result = await handler.Client().SetSalePaymentAsync(new SetSalePaymentRequest
        {
            ReferenceId = "R", SoftCode = "101", NewKits = "A1", BillCode = "B1", SiteId = "site",
            Party = new PartyDetails { Name = "Sara" }, AgencyCode = "AG", AcceptorCode = "AC", CardNumber = "6037"
        });

        // The request's own ReferenceId goes out as referenceId after the ReferenceId the client
        // adds first; party is sent as JSON with its unset numbers as 0, and Tip defaults to "1"
        // and Fee to "0".
        handler.AssertSent("setSalePayment", ("referenceId", "R"), ("softcode", "101"), ("newKits", "A1"),
            ("billCode", "B1"), ("siteId", "site"),
            ("party", """{"partyName":"Sara","partyJobId":0,"partyType":0,"isRemote":false,"seprateId":0,"partyStateCode":0}"""),
            ("AgencyCode", "AG"), ("Tip", "1"), ("AcceptorCode", "AC"), ("Fee", "0"), ("CardNumber", "6037"));
        Assert.True(result.Result);
        Assert.Equal("S-2", result.Serial);
        Assert.Equal("4512", result.OrderCode);
    }

    [Fact]
    public async Task DependentSale_BareDigitsAreTheOrderCode()
    {
        // A reply of bare digits is the success form of a dependent sale; the surrounding spaces
        // are trimmed from OrderCode but kept in RawResponse.
        var handler = new SoapHandler(" 9001 ");

        var result = await handler.Client().SetSaleDependentAsync(DependentSale());

        // The invoice goes out as a factor array with its numbers written as strings, the unset
        // uuid as two quote characters, and party without partyName since no name was given.
        handler.AssertSent("setSaleDependent",
            ("invoice", """{"factor":[{"sellerId":"1","productId":"A1","quantity":"2"}]}"""),
            ("billCode", "B1"), ("siteId", "site"),
            ("party", """{"partyJobId":0,"partyType":0,"isRemote":false,"seprateId":0,"partyStateCode":0}"""),
            ("serial", "S-1"), ("uuid", "\"\""), ("Autofact", "1"), ("Tip", "1"));
        Assert.Equal(SetSaleDependentResponseKind.Success, result.ResponseKind);
        Assert.True(result.Result);
        Assert.Equal("9001", result.OrderCode);
        Assert.Equal(" 9001 ", result.RawResponse);
    }

    /// <summary>
    /// A valid dependent sale, shared with RuleTests so that those cases differ only in the reply.
    /// </summary>
    internal static SetSaleDependentRequest DependentSale() => new()
    {
        Invoice = new SaleInvoice { Lines = [new SaleInvoiceLine { SellerId = 1, ProductId = "A1", Quantity = 2 }] },
        BillCode = "B1", SiteId = "site", Serial = "S-1", AutoFact = 1
    };
}
