// Stand-in for the ClickUp API v2 (https://api.clickup.com/api/v2/), part of the stand-in host
// (see Program.cs). It answers the six requests that Ralvovan.ClickUp's ClickUpClient makes, from
// the data file, filtered on the request. Any token is accepted, but one must be sent.
using System.Text.Json.Nodes;

namespace Ralvovan.Stubs.Services;

public static class ClickUpApi
{
    public static void Map(WebApplication app, ClickUpData data)
    {
        var api = app.MapGroup("/api/v2").AddEndpointFilter(async (context, next) =>
            string.IsNullOrEmpty(context.HttpContext.Request.Headers.Authorization)
                ? Error(401, "Token invalid", "OAUTH_025")
                : await next(context));

        api.MapGet("/team", () => Results.Json(new { teams = data.Teams }));

        api.MapGet("/task/{taskId}", (string taskId) =>
            data.Tasks.FirstOrDefault(t => (string)t["id"] == taskId) is JsonNode task ? Results.Json(task) : NotFound("Task not found"));

        api.MapGet("/list/{listId}/task", (string listId, HttpRequest request) =>
        {
            var tasks = data.Tasks.Where(t => (string)t["list"]["id"] == listId).ToList();
            return tasks.Count == 0 ? NotFound("List not found") : TasksReply(data, tasks, request);
        });

        api.MapGet("/team/{teamId}/task", (string teamId, HttpRequest request) =>
            TeamExists(data, teamId) ? TasksReply(data, data.Tasks.Where(t => (string)t["team_id"] == teamId), request) : NotFound("Team not found"));

        api.MapGet("/team/{teamId}/time_entries", (string teamId, HttpRequest request) =>
            TeamExists(data, teamId) ? Results.Json(new { data = data.FilterTimeEntries(request.Query) }) : NotFound("Team not found"));

        // The running entry is the one with no end yet; null when no timer runs.
        api.MapGet("/team/{teamId}/time_entries/current", (string teamId, string assignee) =>
            TeamExists(data, teamId)
                ? Results.Json(new { data = data.TimeEntries.FirstOrDefault(e => e["end"] == null && (assignee == null || e["user"]["id"].ToString() == assignee)) })
                : NotFound("Team not found"));
    }

    private static bool TeamExists(ClickUpData data, string teamId) => data.Teams.Any(t => (string)t["id"] == teamId);

    private static IResult TasksReply(ClickUpData data, IEnumerable<JsonNode> tasks, HttpRequest request)
    {
        try
        {
            var page = data.FilterTasks(tasks, request.Query);
            return Results.Json(new { tasks = page, last_page = page.Count < 100 });
        }
        catch (Exception e) when (e is ArgumentException or FormatException or System.Text.Json.JsonException or InvalidOperationException)
        {
            return Error(400, e.Message, "FILTER_000");
        }
    }

    private static IResult NotFound(string message) => Error(404, message, "ITEM_013");

    /// <summary>
    /// ClickUp's error body; a dictionary keeps the key "ECODE" as ClickUp writes it.
    /// </summary>
    private static IResult Error(int status, string message, string code)
        => Results.Json(new Dictionary<string, string> { ["err"] = message, ["ECODE"] = code }, statusCode: status);
}
