/*
 * Checks what the client refuses or turns into exceptions: bad options at registration, invalid
 * requests before anything is sent, contradictory or unreadable replies, SOAP faults and timeouts.
 * It also checks the many JSON shapes that must still read as one result. Each case runs against
 * SoapHandler with a fixed reply, and the dependent-sale cases reuse JobTests.DependentSale so
 * that only the reply changes.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Store.BB.HolooCMS.Configuration;
using Store.BB.HolooCMS.Dependencies;
using Store.BB.HolooCMS.Exceptions;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Tests;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public sealed class RuleTests
{
    /// <summary>
    /// Each entry spoils a single option: a relative URI, a non-HTTP scheme, a zero terminal ID, a
    /// zero timeout, or a blank reference-ID separator.
    /// </summary>
    public static TheoryData<Action<HolooCMSOptions>> BadOptions => new()
    {
        options => options.ServiceUri = new Uri("/WebSite", UriKind.Relative),
        options => options.ServiceUri = new Uri("ftp://localhost/WebSite"),
        options => options.TerminalId = 0,
        options => options.Timeout = TimeSpan.Zero,
        options => options.ReferenceIdSeparator = " "
    };

    [Theory]
    [MemberData(nameof(BadOptions))]
    public void Registration_RejectsBadOptions(Action<HolooCMSOptions> spoil)
    {
        // The rejection comes from the AddHolooCMS call itself, before any provider is built.
        Assert.ThrowsAny<ArgumentException>(() => new ServiceCollection().AddHolooCMS(options =>
        {
            // The terminal ID is made valid first, so each case is rejected only for the option it
            // spoils.
            options.TerminalId = 1;
            spoil(options);
        }));
    }

    [Fact]
    public async Task DependentSale_ServiceAndBusinessErrors()
    {
        // The service-error form is a leading error number, then " :: " and the message; here it
        // gives code 17 and the text after the separator.
        var serviceError = await new SoapHandler("Error 17 :: serial not found").Client()
            .SetSaleDependentAsync(JobTests.DependentSale());
        Assert.Equal(SetSaleDependentResponseKind.ServiceError, serviceError.ResponseKind);
        Assert.Equal(17, serviceError.ErrorCode);
        Assert.Equal("serial not found", serviceError.Message);

        // A JSON object whose Result is 0 is the business-error form, and its Result reads as
        // false.
        var businessError = await new SoapHandler("""{"Result":0,"Message":"unknown product"}""").Client()
            .SetSaleDependentAsync(JobTests.DependentSale());
        Assert.Equal(SetSaleDependentResponseKind.BusinessError, businessError.ResponseKind);
        Assert.False(businessError.Result);
        Assert.Equal("unknown product", businessError.Message);
    }

    /// <summary>
    /// Each reply is refused: an error number beyond the range of int, a JSON reply claiming
    /// success when success comes as bare digits, and an empty reply. The thrown exception still
    /// keeps the text in RawResponse.
    /// </summary>
    [Theory]
    [InlineData("error 99999999999 :: too large")]
    [InlineData("""{"Result":true}""")]
    [InlineData("")]
    public async Task DependentSale_ContradictoryReplies_AreProtocolErrors(string reply)
    {
        var exception = await Assert.ThrowsAsync<HolooCMSProtocolException>(() =>
            new SoapHandler(reply).Client().SetSaleDependentAsync(JobTests.DependentSale()));
        Assert.Equal(reply, exception.RawResponse);
    }

    /// <summary>
    /// Without the order phrase there is no order code: neither an English message holding 4512 nor
    /// a missing Message yields one.
    /// </summary>
    [Theory]
    [InlineData("""{"Result":true,"Message":"order 4512 saved"}""")]
    [InlineData("""{"Result":true}""")]
    public async Task SaleWithPayment_WithoutThePhrase_HasNoOrderCode(string reply)
    {
        var result = await new SoapHandler(reply).Client().SetSalePaymentAsync(new SetSalePaymentRequest
        {
            SoftCode = "101", BillCode = "B1", SiteId = "site", AcceptorCode = "AC", CardNumber = "6037"
        });
        Assert.Null(result.OrderCode);
    }

    [Fact]
    public async Task SoapFault_BecomesSoapException()
    {
        // An HTTP 500 whose envelope holds a SOAP fault becomes HolooCMSSoapException, carrying
        // the fault code, the fault string and the HTTP status.
        var handler = new SoapHandler(status: HttpStatusCode.InternalServerError, rawBody: SoapHandler.Envelope(
            "<soapenv:Fault><faultcode>soapenv:Server</faultcode><faultstring>bad reference</faultstring></soapenv:Fault>"));

        var exception = await Assert.ThrowsAsync<HolooCMSSoapException>(() => handler.Client().GetSerialDataAsync("S-1"));

        Assert.Equal("soapenv:Server", exception.FaultCode);
        Assert.Equal("bad reference", exception.FaultMessage);
        Assert.Equal(HttpStatusCode.InternalServerError, exception.StatusCode);
    }

    /// <summary>
    /// Each handler breaks the reply at a different layer: a 502 with an empty body, HTML, text
    /// that is not XML, return text that is not JSON, and a Result that matches no boolean form.
    /// </summary>
    public static TheoryData<SoapHandler> UnreadableReplies => new()
    {
        new SoapHandler(status: HttpStatusCode.BadGateway, rawBody: SoapHandler.Envelope("")),
        new SoapHandler(rawBody: "<html>busy</html>"),
        new SoapHandler(rawBody: "not xml"),
        new SoapHandler("not json"),
        new SoapHandler("""{"Result":"yes"}""")
    };

    [Theory]
    [MemberData(nameof(UnreadableReplies))]
    public async Task UnreadableReply_BecomesProtocolException(SoapHandler handler)
    {
        await Assert.ThrowsAsync<HolooCMSProtocolException>(() => handler.Client()
            .SetPaymentDependentAsync(new SetPaymentDependentRequest { Uuid = "u-1", BillCode = "B1" }));
    }

    /// <summary>
    /// These replies must all read alike: Result as 1, "1" or "True", wrapped under a response key
    /// in any letter case, or a JSON string that holds the JSON, even one with a trailing comma.
    /// </summary>
    [Theory]
    [InlineData("""{"Result":1,"OrderCode":5}""")]
    [InlineData("""{"Result":"1","OrderCode":5}""")]
    [InlineData("""{"Result":"True","OrderCode":5}""")]
    [InlineData("""{"response":{"Result":true,"OrderCode":5}}""")]
    [InlineData("""{"RESPONSE":{"result":true,"orderCode":5}}""")]
    [InlineData("""
        "{\"Result\":true,\"OrderCode\":5}"
        """)]
    [InlineData("""
        "{\"response\":{\"Result\":1,\"OrderCode\":5,}}"
        """)]
    public async Task JsonReplies_AreReadInEveryFormTheServiceSends(string reply)
    {
        var result = await new SoapHandler(reply).Client()
            .SetPaymentDependentAsync(new SetPaymentDependentRequest { Uuid = "u-1", BillCode = "B1" });

        Assert.True(result.Result);
        Assert.Equal(5, result.OrderCode);
        Assert.Equal(reply, result.RawResponse);
    }

    [Fact]
    public async Task InvalidRequests_SendNothing()
    {
        var handler = new SoapHandler();
        var client = handler.Client();

        // Each request is invalid in one way: an empty article request, a blank serial, an empty
        // ValidCode, a negative Installment, a Tip of 0, and a dependent sale with no invoice.
        await Assert.ThrowsAnyAsync<ArgumentException>(() => client.GetArticleAsync(new GetArticleRequest()));
        await Assert.ThrowsAnyAsync<ArgumentException>(() => client.GetSerialDataAsync(" "));
        await Assert.ThrowsAnyAsync<ArgumentException>(() => client.GetPaymentAsync(
            new GetPaymentRequest { Serial = "S-1", CompanyId = 1, ValidCode = "" }));
        await Assert.ThrowsAnyAsync<ArgumentException>(() => client.SetPaymentAsync(
            new SetPaymentRequest { Uuid = "u-1", BillCode = "B1", AcceptorCode = "AC", CardNumber = "1", Installment = -1 }));
        await Assert.ThrowsAnyAsync<ArgumentException>(() => client.SetSalePaymentAsync(new SetSalePaymentRequest
        {
            SoftCode = "101", BillCode = "B1", SiteId = "site", AcceptorCode = "AC", CardNumber = "1", Tip = 0
        }));
        await Assert.ThrowsAnyAsync<ArgumentException>(() => client.SetSaleDependentAsync(new SetSaleDependentRequest
        {
            BillCode = "B1", SiteId = "site", Serial = "S-1", AutoFact = 1
        }));

        // Nothing is recorded, not even GetReferenceId, so validation runs before the reference ID
        // is fetched.
        Assert.Empty(handler.Calls);
    }

    [Fact]
    public async Task Timeout_ThrowsTimeoutException_WhileCallerCancellationStaysCancellation()
    {
        // The handler never answers, so the 200 ms option timeout expires and the client throws
        // TimeoutException.
        var client = new SoapHandler(hang: true).Client(options => options.Timeout = TimeSpan.FromMilliseconds(200));
        await Assert.ThrowsAsync<TimeoutException>(() => client.GetReferenceCodeAsync());

        using var cancellation = new CancellationTokenSource(TimeSpan.FromMilliseconds(50));
        // With the timeout turned off, only the caller's token, cancelled after 50 ms, ends the
        // wait, and that must stay an OperationCanceledException rather than become a timeout.
        var infinite = new SoapHandler(hang: true).Client(options => options.Timeout = Timeout.InfiniteTimeSpan);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => infinite.GetReferenceCodeAsync(cancellation.Token));
    }
}
