/*
 * Lets JSON booleans arrive as true/false tokens, numbers or strings. Both converters delegate
 * reading to FlexibleBooleanReader, the non-nullable one maps null to false, and both write
 * standard boolean tokens.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Store.BB.HolooCMS.Internal.Serialization;

internal sealed class FlexibleBooleanConverter : JsonConverter<bool>
{
    public override bool Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) =>
        FlexibleBooleanReader.Read(ref reader) ?? false;

    public override void Write(
        Utf8JsonWriter writer,
        bool value,
        JsonSerializerOptions options) =>
        writer.WriteBooleanValue(value);
}

internal sealed class FlexibleNullableBooleanConverter : JsonConverter<bool?>
{
    public override bool? Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) =>
        FlexibleBooleanReader.Read(ref reader);

    public override void Write(
        Utf8JsonWriter writer,
        bool? value,
        JsonSerializerOptions options)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteBooleanValue(value.Value);
    }
}

internal static class FlexibleBooleanReader
{
    /// <summary>
    /// A number is true when nonzero, so 0 reads false and 2 reads true. A number with a fraction
    /// or outside Int32 range fails TryGetInt32 and reaches the throwing arm, as do arrays and
    /// objects.
    /// </summary>
    public static bool? Read(ref Utf8JsonReader reader) =>
        reader.TokenType switch
        {
            JsonTokenType.True => true,
            JsonTokenType.False => false,
            JsonTokenType.Null => null,
            JsonTokenType.Number when reader.TryGetInt32(out var number) => number != 0,
            JsonTokenType.String => ParseString(reader.GetString()),
            _ => throw new JsonException("The value could not be converted to a Boolean.")
        };

    private static bool? ParseString(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // bool.TryParse ignores case and surrounding whitespace, so "True" succeeds here, while
        // "1" fails and is read as true below.
        if (bool.TryParse(value, out var boolean))
        {
            return boolean;
        }

        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
        {
            return number != 0;
        }

        throw new JsonException("The string value could not be converted to a Boolean.");
    }
}
