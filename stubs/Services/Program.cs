// Stand-in host for the outside servers that Ralvovan.ClickUp and the Planner web app call, which
// cannot be reached from here. It is not the real service: every reply is computed from the small
// ClickUp-shaped data file beside it (data.json) and the request.
//   http://localhost:5080/api/v2/...       the ClickUp API v2 (ClickUpApi.cs)
//   http://localhost:5080/api/...          the Planner internal API (PlannerApi.cs)
//   https://localhost:5443/{tenant}/...    Microsoft's sign-in service for MSAL (SignInService.cs)
using Ralvovan.Stubs.Services;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCors();
var app = builder.Build();

// The web app calls the token endpoint and the internal API from the browser, from its own origin.
app.UseCors(policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod());

var data = ClickUpData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
ClickUpApi.Map(app, data);
PlannerApi.Map(app, data);
SignInService.Map(app);

app.Run();
