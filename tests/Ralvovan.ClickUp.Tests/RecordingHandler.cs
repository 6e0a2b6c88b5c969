using System.Net;

namespace Ralvovan.ClickUp.Tests;

/// <summary>
/// Answers every request with one fixed reply and keeps the unescaped path and query it was sent.
/// </summary>
public class RecordingHandler(string json, HttpStatusCode status = HttpStatusCode.OK) : HttpMessageHandler
{
    public string Request { get; private set; }

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        this.Request = Uri.UnescapeDataString(request.RequestUri.PathAndQuery);
        return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(json) });
    }

    public static (ClickUpClient Client, RecordingHandler Handler) Client(string json, HttpStatusCode status = HttpStatusCode.OK)
    {
        var handler = new RecordingHandler(json, status);
        return (new ClickUpClient(new HttpClient(handler) { BaseAddress = new Uri("https://api.clickup.test/api/v2/") }), handler);
    }
}
