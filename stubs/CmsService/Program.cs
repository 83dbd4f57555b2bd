// A stand-in for the remote CMS SOAP service, not the service itself: it exists so that the
// library and its example can be run here. It reads the envelope the library sends and answers
// from a small in-memory state seeded from seed.json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using Store.BB.HolooCMS;

var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))!;
var cms = new CmsState(seed);
var app = WebApplication.CreateBuilder(args).Build();

app.MapPost("/WebSite/WebSite", async (HttpRequest request) =>
{
    XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
    var operation = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync())
        .Descendants(soap + "Body").Single().Elements().First();
    var name = operation.Name.LocalName;
    var parameters = operation.Elements().ToDictionary(element => element.Name.LocalName, element => element.Value);

    XElement body;
    var status = StatusCodes.Status200OK;
    try
    {
        body = new XElement((XNamespace)"http://WebService/" + name + "Response",
            new XElement("return", cms.Answer(name, parameters)));
    }
    catch (SoapFault fault)
    {
        body = new XElement(soap + "Fault",
            new XElement("faultcode", "soapenv:Client"), new XElement("faultstring", fault.Message));
        status = StatusCodes.Status500InternalServerError;
    }

    var envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", soap),
        new XElement(soap + "Body", body));
    return Results.Text(envelope.ToString(SaveOptions.DisableFormatting), "text/xml", statusCode: status);
});

app.Run();

internal sealed record Article(string Code, string Name, decimal Price);

internal sealed record SerialRecord(string Serial, string SoftwareCode, string AgencyCode, string PartyName);

internal sealed record QuoteLine(string Title, [property: JsonPropertyName("qty")] int Quantity, decimal Price);

internal sealed record Seed(List<Article> Articles, List<SerialRecord> Serials);

internal sealed class SoapFault(string message) : Exception(message);

/// <summary>
/// The service's memory: handed-out reference IDs, articles, serials, quotes and payments. One lock
/// guards it all, since requests may arrive together.
/// </summary>
internal sealed class CmsState(Seed seed)
{
    private const string OrderPhrase = "سفارش با شماره";
    private readonly Lock _gate = new();
    private readonly HashSet<string> _referenceIds = [];
    private readonly Dictionary<string, Article> _articles = seed.Articles.ToDictionary(article => article.Code);
    private readonly Dictionary<string, SerialRecord> _serials = seed.Serials.ToDictionary(serial => serial.Serial);
    private readonly Dictionary<string, decimal> _quotes = [];
    private readonly Dictionary<(string Uuid, string BillCode), int> _payments = [];
    private int _lastOrder = 5000;
    private int _lastSerial = 2000;

    public string Answer(string operation, Dictionary<string, string> parameters)
    {
        lock (_gate)
        {
            string Get(string name) => parameters.GetValueOrDefault(name) ?? string.Empty;
            if (operation == "GetReferenceId")
            {
                var code = Random.Shared.Next(100_000, 1_000_000).ToString(CultureInfo.InvariantCulture);
                _referenceIds.Add(ReferenceIdGenerator.Create(int.Parse(Get("TerminalId"), CultureInfo.InvariantCulture), code));
                return code;
            }

            if (!_referenceIds.Contains(Get("ReferenceId")))
            {
                throw new SoapFault("The ReferenceId is not valid.");
            }

            return operation switch
            {
                "GetArticle" => _articles.TryGetValue(Get("ArticleCode"), out var article)
                    ? Json(new { Result = true, A_Name = article.Name, a_code = article.Code, Sel_Price = article.Price })
                    : Json(new { Result = false }),
                "getSerialData" => _serials.TryGetValue(Get("serial"), out var serial) ? Json(serial) : "{}",
                "getPayment" => Quote(Get("Serial"), Get("NewKits")),
                "setPayment" => Pay(Get("uuid"), Get("billCode"), Get("PayAblePrice")),
                "SetPaymentDependent" => _payments.TryGetValue((Get("uuid"), Get("billCode")), out var order)
                    ? Json(new { Result = true, Message = "The payment is confirmed.", OrderCode = order })
                    : Json(new { Result = false, Message = "No payment is recorded for this uuid and bill code." }),
                "setSalePayment" => SellWithPayment(Get("softcode"), Get("newKits"), Get("party"), Get("AgencyCode")),
                "setSaleDependent" => SellDependent(Get("serial"), Get("invoice")),
                _ => throw new SoapFault($"Unknown operation '{operation}'.")
            };
        }
    }

    private string Quote(string serialCode, string newKits)
    {
        if (!_serials.TryGetValue(serialCode, out var serial))
        {
            return Json(new { Result = false, Message = $"Serial '{serialCode}' is not known." });
        }

        var lines = Lines(serial.SoftwareCode, newKits);
        if (lines is null)
        {
            return Json(new { Result = false, Message = "A kit in NewKits is not a known article." });
        }

        var uuid = Guid.NewGuid().ToString();
        var total = lines.Sum(line => line.Price);
        _quotes[uuid] = total;
        return Json(new { Result = true, Uuid = uuid, SumPrice = total, TotalPrice = total, SerialInfo = serial, Article = lines });
    }

    private string Pay(string uuid, string billCode, string payablePrice)
    {
        if (!_quotes.TryGetValue(uuid, out var total) ||
            !decimal.TryParse(payablePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out var price) ||
            price != total)
        {
            return Json(new { Result = false, Message = "No quote with this uuid and total." });
        }

        var order = ++_lastOrder;
        _payments[(uuid, billCode)] = order;
        return Json(new { Result = true, Message = "The payment is recorded.", OrderCode = order });
    }

    private string SellWithPayment(string softCode, string newKits, string partyJson, string agencyCode)
    {
        var lines = Lines(softCode, newKits);
        if (lines is null)
        {
            return Json(new { Result = false, Message = $"Software '{softCode}' or a kit is not known." });
        }

        using var party = JsonDocument.Parse(partyJson);
        var partyName = party.RootElement.TryGetProperty("partyName", out var name)
            ? name.GetString() ?? string.Empty
            : string.Empty;
        var serial = new SerialRecord($"S-{++_lastSerial}", softCode, agencyCode, partyName);
        _serials[serial.Serial] = serial;
        var order = ++_lastOrder;
        return Json(new
        {
            Result = true, Serial = serial.Serial, SerialInfo = serial, Article = lines,
            Message = $"{OrderPhrase} {order}"
        });
    }

    private string SellDependent(string serial, string invoiceJson)
    {
        if (!_serials.ContainsKey(serial))
        {
            return $"error 1 :: Serial '{serial}' is not known.";
        }

        using var invoice = JsonDocument.Parse(invoiceJson);
        foreach (var line in invoice.RootElement.GetProperty("factor").EnumerateArray())
        {
            var productId = line.GetProperty("productId").GetString() ?? string.Empty;
            if (!_articles.ContainsKey(productId))
            {
                return Json(new { Result = false, Message = $"Product '{productId}' is not known." });
            }
        }

        return (++_lastOrder).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The software article, then each comma-separated kit; null when one is not known.</summary>
    private List<QuoteLine>? Lines(string softwareCode, string kits)
    {
        var lines = new List<QuoteLine>();
        foreach (var code in kits.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).Prepend(softwareCode))
        {
            if (!_articles.TryGetValue(code, out var article))
            {
                return null;
            }

            lines.Add(new QuoteLine(article.Name, 1, article.Price));
        }

        return lines;
    }

    private static string Json(object value) => JsonSerializer.Serialize(value);
}
