/*
 * Turns request models into JSON and turns replies into response models. Every reply goes through
 * DeserializeCore, which parses it into a JsonDocument, unwraps nested string payloads and an
 * optional "response" wrapper, runs the caller's mapping, and then stamps the raw text onto any
 * HolooCMSResponse result. Any JsonException raised by parsing or mapping is rethrown as a
 * HolooCMSProtocolException that carries the operation name and the raw reply. The response
 * options tolerate case differences, numbers sent as strings and loosely typed booleans.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Store.BB.HolooCMS.Exceptions;
using Store.BB.HolooCMS.Internal.Soap;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Internal.Serialization;

internal sealed class HolooCMSJsonSerializer : IHolooCMSJsonSerializer
{
    /// <summary>
    /// Properties holding null are left out of outgoing JSON rather than written as null.
    /// </summary>
    private static readonly JsonSerializerOptions RequestOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private static readonly JsonSerializerOptions ResponseOptions = CreateResponseOptions();

    /// <summary>
    /// Replies are parsed into a document before the serializer sees them, so the document must
    /// accept the trailing commas that ResponseOptions allows.
    /// </summary>
    private static readonly JsonDocumentOptions DocumentOptions = new() { AllowTrailingCommas = true };

    public string Serialize<T>(T value)
    {
        return JsonSerializer.Serialize(value, RequestOptions);
    }

    public T Deserialize<T>(SoapOperation operation, string rawResponse)
        where T : HolooCMSResponse
    {
        return DeserializeCore(operation, rawResponse, root =>
        {
            // Round-trips the unwrapped element through its raw text, so the typed deserializer
            // runs with ResponseOptions and the boolean converters.
            var payload = JsonSerializer.Deserialize<T>(root.GetRawText(), ResponseOptions);
            if (payload is null)
            {
                throw new JsonException("The JSON response deserialized to null.");
            }

            return payload;
        });
    }

    public ArticleResponse DeserializeArticles(SoapOperation operation, string rawResponse)
    {
        // A bare object becomes a one-item list and an array maps directly. For example,
        // {"Code":"A1"} yields one item and [] yields an empty list, while a number, a string or
        // null throws.
        var articles = DeserializeCore(operation, rawResponse, root => root.ValueKind switch
        {
            JsonValueKind.Array => JsonSerializer.Deserialize<List<ArticleResult>>(
                root.GetRawText(),
                ResponseOptions) ?? new List<ArticleResult>(),
            JsonValueKind.Object => new List<ArticleResult>
            {
                JsonSerializer.Deserialize<ArticleResult>(root.GetRawText(), ResponseOptions) ??
                throw new JsonException("The article response deserialized to null.")
            },
            _ => throw new JsonException("The article response must be a JSON object or array.")
        });

        return new ArticleResponse
        {
            Items = articles,
            RawResponse = rawResponse
        };
    }

    private static T DeserializeCore<T>(
        SoapOperation operation,
        string rawResponse,
        Func<JsonElement, T> deserialize)
    {
        try
        {
            using var document = JsonDocument.Parse(rawResponse, DocumentOptions);
            var root = UnwrapResponse(document.RootElement);
            var response = deserialize(root);
            // Only results derived from HolooCMSResponse get RawResponse here. The article list is
            // not one of them, so DeserializeArticles sets RawResponse on its own wrapper.
            if (response is HolooCMSResponse holooResponse)
            {
                holooResponse.RawResponse = rawResponse;
            }

            return response;
        }
        catch (JsonException exception)
        {
            throw new HolooCMSProtocolException(
                operation.Name,
                "The return value was not valid JSON for the expected response model.",
                rawResponse,
                exception);
        }
    }

    private static JsonElement UnwrapResponse(JsonElement root)
    {
        // A reply may be JSON text encoded inside a JSON string. The recursion peels off any
        // number of such string layers before looking for the wrapper.
        if (root.ValueKind == JsonValueKind.String)
        {
            var embeddedResponse = root.GetString();
            if (string.IsNullOrWhiteSpace(embeddedResponse))
            {
                throw new JsonException("The JSON string response was empty.");
            }

            using var embeddedDocument = JsonDocument.Parse(embeddedResponse, DocumentOptions);
            // Clone is needed because the element belongs to embeddedDocument, which is disposed
            // when this method returns.
            return UnwrapResponse(embeddedDocument.RootElement).Clone();
        }

        return TryGetProperty(root, "response", out var response)
            ? response
            : root;
    }

    private static bool TryGetProperty(
        JsonElement element,
        string propertyName,
        out JsonElement value)
    {
        if (element.ValueKind == JsonValueKind.Object)
        {
            foreach (var property in element.EnumerateObject())
            {
                // Matching ignores case, so "Response" and "RESPONSE" also unwrap, and the first
                // matching property wins.
                if (string.Equals(property.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    value = property.Value;
                    return true;
                }
            }
        }

        value = default;
        return false;
    }

    private static JsonSerializerOptions CreateResponseOptions() =>
        new()
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            AllowTrailingCommas = true,
            Converters =
            {
                new FlexibleBooleanConverter(),
                new FlexibleNullableBooleanConverter()
            }
        };
}
