/*
 * Sends one SOAP call over HTTP and returns the text of its return element. InvokeAsync builds a
 * POST with a SOAPAction header and an envelope body. It sends the request under a token linked to
 * both the caller's token and the configured timeout, reads the body as a string, and hands the
 * status and payload to SoapResponseParser.
 */
using System.Net.Http.Headers;
using Store.BB.HolooCMS.Configuration;

namespace Store.BB.HolooCMS.Internal.Soap;

internal sealed class SoapClient : ISoapClient
{
    private readonly HttpClient _httpClient;
    private readonly HolooCMSOptions _options;

    public SoapClient(HttpClient httpClient, HolooCMSOptions options)
    {
        _httpClient = httpClient;
        _options = options;
    }

    public async Task<string> InvokeAsync(
        SoapOperation operation,
        IReadOnlyCollection<SoapParameter> parameters,
        CancellationToken cancellationToken)
    {
        using var request = CreateRequest(operation, parameters);
        using var timeoutSource = CreateTimeoutSource(cancellationToken);

        try
        {
            // ResponseHeadersRead returns once the headers arrive, and the body read below runs
            // under the same token, so the timeout covers both steps.
            using var response = await _httpClient.SendAsync(
                request,
                HttpCompletionOption.ResponseHeadersRead,
                timeoutSource.Token);

            var payload = await response.Content.ReadAsStringAsync(timeoutSource.Token);
            return SoapResponseParser.Parse(
                operation,
                response.StatusCode,
                response.IsSuccessStatusCode,
                payload);
        }
        catch (OperationCanceledException exception) when (!cancellationToken.IsCancellationRequested)
        {
            // A cancellation the caller did not request is treated as the configured timeout and
            // reported as a TimeoutException. A cancellation the caller did request propagates
            // unchanged.
            throw new TimeoutException(
                $"SOAP operation '{operation.Name}' exceeded the configured timeout of {_options.Timeout}.",
                exception);
        }
    }

    private HttpRequestMessage CreateRequest(
        SoapOperation operation,
        IReadOnlyCollection<SoapParameter> parameters)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, _options.ServiceUri);
        request.Headers.TryAddWithoutValidation("SOAPAction", $"\"{operation.Action}\"");
        request.Content = new StringContent(
            SoapEnvelopeBuilder.Build(operation, parameters),
            System.Text.Encoding.UTF8,
            "text/xml");
        return request;
    }

    private CancellationTokenSource CreateTimeoutSource(CancellationToken cancellationToken)
    {
        var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // InfiniteTimeSpan skips CancelAfter, which leaves only caller cancellation in effect.
        if (_options.Timeout != Timeout.InfiniteTimeSpan)
        {
            timeoutSource.CancelAfter(_options.Timeout);
        }

        return timeoutSource;
    }
}
