using System.Net;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Ralvovan.Planner.Internal.Services;

namespace Ralvovan.Planner.Internal.Tests;

/// <summary>
/// A page's services as the app registers them, with the internal API answered by a fixed reply
/// and the browser's JavaScript by bUnit.
/// </summary>
public class PlannerContext : BunitContext
{
    protected readonly List<string> Requests = [];
    protected string Reply = "{}";
    protected HttpStatusCode Status = HttpStatusCode.OK;

    public PlannerContext()
    {
        this.JSInterop.Mode = JSRuntimeMode.Loose;
        this.Services.AddScoped(_ => new InternalApiClient(new HttpClient(new Handler(this)) { BaseAddress = new Uri("https://api.test/api/") }));
        this.Services.AddSingleton<DownloadFileService>();
    }

    /// <summary>
    /// Types the dates into the form and submits it.
    /// </summary>
    protected static void Submit(IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> page, string start, string end)
    {
        page.Find("#StartDate").Change(start);
        page.Find("#EndDate").Change(end);
        page.Find("form").Submit();
    }

    /// <summary>
    /// The file handed to the browser's download, with its name.
    /// </summary>
    protected (string Name, IXLWorksheet Sheet) Download()
    {
        var invocation = this.JSInterop.Invocations["downloadFileFromStream"].Single();
        var stream = (MemoryStream)((DotNetStreamReference)invocation.Arguments[1]).Stream;
        return ((string)invocation.Arguments[0], new XLWorkbook(new MemoryStream(stream.ToArray())).Worksheet(1));
    }

    private class Handler(PlannerContext context) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            context.Requests.Add(request.RequestUri.PathAndQuery);
            return Task.FromResult(new HttpResponseMessage(context.Status) { Content = new StringContent(context.Reply) });
        }
    }
}
