using System.Net;
using System.Text;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using Store.BB.HolooCMS.Dependencies;
using Store.BB.HolooCMS.Services;

namespace Store.BB.HolooCMS.Tests;

/// <summary>One SOAP request as the handler saw it: operation, SOAPAction and parameters in order.</summary>
public sealed record SoapCall(string Operation, string Action, List<(string Name, string Value)> Parameters);

/// <summary>
/// Records each request and answers GetReferenceId with <see cref="ReferenceCode"/>; every other
/// operation gets the test's return text in an envelope, or the test's raw body and status.
/// </summary>
public sealed class SoapHandler(
    string returnText = "",
    HttpStatusCode status = HttpStatusCode.OK,
    string? rawBody = null,
    bool hang = false) : HttpMessageHandler
{
    public const string ReferenceCode = "777";
    public const int TerminalId = 7;
    private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

    public static string ReferenceId => ReferenceIdGenerator.Create(TerminalId, ReferenceCode);

    public List<SoapCall> Calls { get; } = [];

    /// <summary>Registers the library as a caller does, with this handler under its HTTP client.</summary>
    public ServiceProvider Provider(Action<Configuration.HolooCMSOptions>? configure = null)
    {
        var services = new ServiceCollection();
        services.ConfigureHttpClientDefaults(builder => builder.ConfigurePrimaryHttpMessageHandler(() => this));
        services.AddHolooCMS(options =>
        {
            options.ServiceUri = new Uri("http://localhost/WebSite/WebSite");
            options.TerminalId = TerminalId;
            configure?.Invoke(options);
        });
        return services.BuildServiceProvider();
    }

    public IHolooCMSService Client(Action<Configuration.HolooCMSOptions>? configure = null) =>
        Provider(configure).GetRequiredService<IHolooCMSService>();

    /// <summary>Checks the reference ID call, then the operation sent with ReferenceId first.</summary>
    public void AssertSent(string operation, params (string, string)[] parameters)
    {
        Assert.Equal(2, Calls.Count);
        Assert.Equal("GetReferenceId", Calls[0].Operation);
        Assert.Equal(operation, Calls[1].Operation);
        Assert.Equal($"\"http://WebService/WebSite/{operation}Request\"", Calls[1].Action);
        Assert.Equal([("ReferenceId", ReferenceId), .. parameters], Calls[1].Parameters);
    }

    public static string Envelope(string content) =>
        $"<soapenv:Envelope xmlns:soapenv=\"{Soap}\"><soapenv:Body>{content}</soapenv:Body></soapenv:Envelope>";

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var operation = XElement.Parse(await request.Content!.ReadAsStringAsync(cancellationToken))
            .Element(Soap + "Body")!.Elements().Single();
        var name = operation.Name.LocalName;
        Calls.Add(new SoapCall(name, request.Headers.GetValues("SOAPAction").Single(),
            [.. operation.Elements().Select(element => (element.Name.LocalName, element.Value))]));

        if (hang)
        {
            await Task.Delay(Timeout.Infinite, cancellationToken);
        }

        var isReference = name == "GetReferenceId";
        var body = !isReference && rawBody is not null
            ? rawBody
            : Envelope(new XElement(name + "Response",
                new XElement("return", isReference ? ReferenceCode : returnText)).ToString());
        return new HttpResponseMessage(isReference ? HttpStatusCode.OK : status)
        {
            Content = new StringContent(body, Encoding.UTF8, "text/xml")
        };
    }
}
