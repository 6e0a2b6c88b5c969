/*
 * Builds the WebAssembly host, registers root components and configured services through app
 * extensions, then runs it.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Ralvovan.Planner.Internal.DependencyInjections;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.AddBlazorComponents();
builder.Services.AddAppServices(builder.Configuration);

await builder.Build().RunAsync();
