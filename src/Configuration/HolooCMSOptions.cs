namespace Store.BB.HolooCMS.Configuration;

/// <summary>Configuration required to communicate with the HoloocMS SOAP service.</summary>
public sealed class HolooCMSOptions
{
    /// <summary>Base URI of the HoloocMS WebSite service.</summary>
    public Uri ServiceUri { get; set; } = new("http://server55.tnc.ir:8080/WebSite/WebSite");

    /// <summary>Business terminal identifier supplied by HoloocMS.</summary>
    public int TerminalId { get; set; }

    /// <summary>Timeout for outbound SOAP calls.</summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

    /// <summary>Fixed prefix retained for compatibility with the legacy reference-ID construction algorithm.</summary>
    public string ReferenceIdPrefix { get; set; } = "REFERENCE_ID_PREFIX_PLACEHOLDER";

    /// <summary>Fixed separator retained for compatibility with the legacy reference-ID construction algorithm.</summary>
    public string ReferenceIdSeparator { get; set; } = "##";

    /// <summary>Fixed suffix retained for compatibility with the legacy reference-ID construction algorithm.</summary>
    public string ReferenceIdSuffix { get; set; } = "$$$";
}

internal static class HolooCMSOptionsValidator
{
    /// <summary>
    /// Returns a fresh copy, so later edits to the caller's instance cannot reach the registered
    /// singleton.
    /// </summary>
    public static HolooCMSOptions ValidateAndClone(HolooCMSOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        // IsAbsoluteUri must be checked first because Uri.Scheme throws on a relative URI. Schemes
        // other than http and https are rejected.
        if (!options.ServiceUri.IsAbsoluteUri ||
            options.ServiceUri.Scheme != Uri.UriSchemeHttp && options.ServiceUri.Scheme != Uri.UriSchemeHttps)
        {
            throw new ArgumentException(
                "ServiceUri must be an absolute HTTP or HTTPS URI.",
                nameof(options));
        }

        // TerminalId defaults to 0, so leaving it unset fails here.
        if (options.TerminalId <= 0)
        {
            throw new ArgumentOutOfRangeException(
                nameof(options),
                options.TerminalId,
                "TerminalId must be greater than zero.");
        }

        // InfiniteTimeSpan is -1 ms, which is negative, so it needs its own exception to the
        // positive-only rule. Zero is still rejected.
        if (options.Timeout <= TimeSpan.Zero && options.Timeout != Timeout.InfiniteTimeSpan)
        {
            throw new ArgumentOutOfRangeException(
                nameof(options),
                options.Timeout,
                "Timeout must be positive or infinite.");
        }

        // The three reference-ID parts must be non-null and not whitespace-only. The thrown
        // exception names the offending property.
        ArgumentException.ThrowIfNullOrWhiteSpace(options.ReferenceIdPrefix);
        ArgumentException.ThrowIfNullOrWhiteSpace(options.ReferenceIdSeparator);
        ArgumentException.ThrowIfNullOrWhiteSpace(options.ReferenceIdSuffix);

        // Uri is immutable and the other members are values or strings, so the copy shares nothing
        // mutable with the input.
        return new HolooCMSOptions
        {
            ServiceUri = options.ServiceUri,
            TerminalId = options.TerminalId,
            Timeout = options.Timeout,
            ReferenceIdPrefix = options.ReferenceIdPrefix,
            ReferenceIdSeparator = options.ReferenceIdSeparator,
            ReferenceIdSuffix = options.ReferenceIdSuffix
        };
    }
}
