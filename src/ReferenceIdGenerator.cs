/*
 * Builds a reference id by joining the prefix, terminal id, separator, code and suffix, then
 * hashing the UTF-8 bytes with MD5.
 */
using System.Security.Cryptography;
using System.Text;
using Store.BB.HolooCMS.Configuration;

namespace Store.BB.HolooCMS;

public static class ReferenceIdGenerator
{
    public static string Create(
        int terminalId,
        string referenceCode,
        HolooCMSOptions? options = null)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(terminalId);
        ArgumentException.ThrowIfNullOrWhiteSpace(referenceCode);

        // When options are passed, only their prefix, separator and suffix are read; the
        // terminalId argument is used, not options.TerminalId.
        options ??= new HolooCMSOptions { TerminalId = terminalId };

        ReadOnlySpan<string> parts =
        [
            options.ReferenceIdPrefix,
            terminalId.ToString(System.Globalization.CultureInfo.InvariantCulture),
            options.ReferenceIdSeparator,
            referenceCode,
            options.ReferenceIdSuffix
        ];

        var coded = string.Concat(parts);
        var hash = MD5.HashData(Encoding.UTF8.GetBytes(coded));

        // The sixteen hash bytes become 32 uppercase hex characters.
        return Convert.ToHexString(hash);
    }
}
