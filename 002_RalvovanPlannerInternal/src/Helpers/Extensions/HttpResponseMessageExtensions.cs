using System.Net.Http;
using System.Text.Json;

namespace Ralvovan.Planner.Internal.Helpers.Extensions;

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// A success reply becomes the value read from its body; any other becomes an Error carrying
    /// the API's "message", or the status where the body has none, so the page can show it.
    /// </summary>
    public static async Task<Result<TValue>> ToResultAsync<TValue>(this HttpResponseMessage response, Func<string, TValue> read)
    {
        var body = await response.Content.ReadAsStringAsync();
        if (response.IsSuccessStatusCode)
            return read(body);

        string message = null;
        try
        {
            using var json = JsonDocument.Parse(body);
            if (json.RootElement.ValueKind == JsonValueKind.Object && json.RootElement.TryGetProperty("message", out var text))
                message = text.GetString();
        }
        catch (JsonException)
        {
        }
        return new Error(((int)response.StatusCode).ToString(), message ?? $"{(int)response.StatusCode} {response.ReasonPhrase}");
    }
}
