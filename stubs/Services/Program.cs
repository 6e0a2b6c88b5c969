// Stand-in host for the outside servers that Ralvovan.ClickUp and the Planner web app call, which
// cannot be reached from here. It is not the real service: every reply is computed from the small
// ClickUp-shaped data file beside it (data.json) and the request.
//   /api/v2/...  the ClickUp API v2 (ClickUpApi.cs)
using Ralvovan.Stubs.Services;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var data = ClickUpData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
ClickUpApi.Map(app, data);

app.Run();
