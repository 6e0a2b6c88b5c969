using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Ralvovan.Planner.Internal.Pages;

/// <summary>
/// The root page, where MainLayout sends users asking for a page they may not open.
/// </summary>
[Authorize]
[Route("/")]
public class HomePage : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<h1>RALVOVAN Planner</h1>");
        __builder.AddMarkupContent(1, "<p>Scegli dal menu l'esportazione da scaricare.</p>");
    }
}
