/*
 * Source-generated patterns that read an order number, or an error code with its message, out of
 * response text.
 */
using System.Text.RegularExpressions;

namespace Store.BB.HolooCMS.Internal.Parsing;

internal static partial class SoapResponseRegex
{
    [GeneratedRegex(@"سفارش\s+با\s+شماره\s+(?<orderCode>[0-9]+)", RegexOptions.CultureInvariant)]
    internal static partial Regex Order();

    /// <summary>
    /// Matches the entire text, in any letter case.
    /// </summary>
    [GeneratedRegex(@"^error\s+(?<errorCode>[0-9]+)\s*::\s*(?<message>.*)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant)]
    internal static partial Regex Error();
}
