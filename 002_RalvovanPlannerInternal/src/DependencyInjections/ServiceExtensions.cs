/*
 * Registers the app's root components and its services at startup. AddAppServices is the public
 * entry that calls each private helper once: MSAL sign-in, an HttpClient that carries access
 * tokens to the internal API, the Syncfusion components and two app services. AddBlazorComponents
 * is the only other public method.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using Ralvovan.Planner.Internal.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Ralvovan.Planner.Internal.Services;
using Syncfusion.Blazor;
using Syncfusion.Licensing;
using Ralvovan.ClickUp;
using Ralvovan.Planner.Internal.Helpers;

namespace Ralvovan.Planner.Internal.DependencyInjections;

public static class ServiceExtensions
{
    public static void AddBlazorComponents(this RootComponentMappingCollection rootComponents)
    {
        // App is mounted into the element with id app, and HeadOutlet renders after the existing
        // head content so that components can add tags to the head.
        rootComponents.Add<App>("#app");
        rootComponents.Add<HeadOutlet>("head::after");
    }

    public static void AddAppServices(this IServiceCollection services, IConfiguration configuration)
    {
        // frameworks
        services.AddAuthentication(configuration);
        services.AddAuthenticatedHttpClient(configuration);
        services.AddSyncfusion();

        services.AddServices();
    }

    /// <summary>
    /// Requests sent through the named client pass through ApiAuthorizationRequestMessageHandler,
    /// and a plain HttpClient injected anywhere resolves to that same client. new Uri throws when
    /// InternalApi:BaseAddress is missing, at the point the client is first created.
    /// </summary>
    private static void AddAuthenticatedHttpClient(this IServiceCollection services, IConfiguration configuration)
    {
        // add authorization header handler
        services.AddScoped<ApiAuthorizationRequestMessageHandler>();

        // register internal api named client
        services.AddHttpClient("InternalApiClient", client => client.BaseAddress = new Uri(configuration["InternalApi:BaseAddress"]))
            .AddHttpMessageHandler<ApiAuthorizationRequestMessageHandler>();

        // create scoped named client implementation to get IHttpClientFactory solved
        services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("InternalApiClient"));

        // register typed api client
        services.AddScoped<InternalApiClient>();
    }

    private static void AddAuthentication(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddMsalAuthentication(options =>
        {
            configuration.Bind("AzureAd", options.ProviderOptions.Authentication);

            // Sign-in asks for this scope by default, which is the same scope the message handler
            // requests for API calls.
            options.ProviderOptions.DefaultAccessTokenScopes.Add("api://YOUR_API_APP_ID/access_as_user");
        });
    }

    private static void AddSyncfusion(this IServiceCollection services)
    {
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
        services.AddSyncfusionBlazor();
    }

    private static void AddServices(this IServiceCollection services)
    {
        services.AddSingleton<DownloadFileService>();
        // In a WebAssembly app a scoped service lives as long as the app, so in practice
        // SessionState is as long-lived as the singleton above.
        services.AddScoped<SessionState>();
    }
}
