using Microsoft.JSInterop;

namespace Ralvovan.Planner.Internal.Services;

/// <summary>
/// Hands a file to the browser's download through downloadFileFromStream in index.html.
/// </summary>
public class DownloadFileService(IJSRuntime js)
{
    /// <summary>
    /// The stream is read from its current position and left open for its owner to dispose.
    /// </summary>
    public async Task SaveAsAsync(string fileName, Stream stream)
    {
        using var streamReference = new DotNetStreamReference(stream, leaveOpen: true);
        await js.InvokeVoidAsync("downloadFileFromStream", fileName, streamReference);
    }
}
