/*
 * Named text values for envelope children. The helpers format with the invariant culture, so 1.5f
 * is always "1.5", and booleans become lowercase "true" or "false".
 */
using System.Globalization;

namespace Store.BB.HolooCMS.Internal.Soap;

internal readonly record struct SoapParameter(string Name, string Value)
{
    public static SoapParameter From(string name, int value) =>
        new(name, value.ToString(CultureInfo.InvariantCulture));

    public static SoapParameter From(string name, float value) =>
        new(name, value.ToString("R", CultureInfo.InvariantCulture));

    public static SoapParameter From(string name, bool value) =>
        new(name, value ? "true" : "false");
}
