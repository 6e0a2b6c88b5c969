// Calls each ClickUpClient request once and prints what came back.
// Usage: ClickUpExample <api base address, e.g. https://api.clickup.com/api/v2/> [personal token]
using Ralvovan.ClickUp;
using Ralvovan.ClickUp.Attributes;
using Ralvovan.ClickUp.Requests;
using Ralvovan.ClickUp.Responses;

using var http = new HttpClient { BaseAddress = new Uri(args[0]) };
// The token text is sent as given, skipping the header's format check.
if (args.Length > 1)
    http.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", args[1]);
var client = new ClickUpClient(http);

// Any non-success reply throws HttpRequestException, which ends the run with exit code 1.
try
{
    var teams = await client.GetTeamsAsync();
    foreach (var team in teams)
        Console.WriteLine($"Team {team.Id} {team.Name}: {string.Join(", ", team.Members.Select(m => m.User.Username))}");
    var teamId = teams[0].Id;

    Console.WriteLine("Team tasks by due date:");
    // Ordered by due date with closed tasks included, so the task refetched below is the last by
    // due date.
    var teamTasks = await client.GetTeamTasksAsync<PlannedTask>(teamId, new ClickUpGetTeamTasksOptions { OrderBy = ClickUpOrderByOption.DueDate, IncludeClosed = true });
    teamTasks.ForEach(Print);

    // GetTaskAsync fills the custom-field properties itself.
    var task = await client.GetTaskAsync<PlannedTask>(teamTasks[^1].Id);
    Console.WriteLine($"Task by id {task.Id}:");
    Print(task);

    // Tasks of that task's list that start in November 2026, through the field's id.
    var startField = task.CustomFields.First(f => f.Name == "Data Inizio").Id;
    // Bounds are UTC Unix milliseconds; November 1, 2026 00:00 UTC gives 1793491200000.
    var range = new CustomFieldRangeFilter(startField, new DateTimeOffset(2026, 11, 1, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(), new DateTimeOffset(2026, 11, 30, 23, 59, 59, TimeSpan.Zero).ToUnixTimeMilliseconds());
    Console.WriteLine($"List {task.List.Name} tasks starting in November 2026:");
    (await client.GetTasksAsync<PlannedTask>(task.List.Id, new ClickUpGetTasksOptions { IncludeClosed = true, CustomFields = [range] })).ForEach(Print);

    Console.WriteLine("Time entries from 2026-11-01 to 2026-12-31:");
    var entries = await client.GetTimeEntriesAsync(teamId, new ClickUpGetTimeEntriesOptions { StartDate = new DateTime(2026, 11, 1), EndDate = new DateTime(2026, 12, 31) });
    foreach (var entry in entries)
        Console.WriteLine($"  {entry.Start:yyyy-MM-dd HH:mm} {entry.User.Username,-8} {entry.Task.TaskClass?.Name ?? entry.Task.String} ({entry.Duration} ms)");

    var running = await client.GetRunningTimeEntryAsync(teamId);
    Console.WriteLine(running == null ? "No timer running" : $"Running since {running.Start:yyyy-MM-dd HH:mm}: {running.User.Username} on {running.Task.TaskClass?.Name}");
}
catch (HttpRequestException e)
{
    // StatusCode is null when no reply arrived, and the nullable cast then prints nothing.
    Console.Error.WriteLine($"Error {(int?)e.StatusCode}: {e.Message}");
    return 1;
}
return 0;

// A null date formats as empty text, so a missing field shows a blank.
static void Print(PlannedTask task)
    => Console.WriteLine($"  {task.Id} {task.Name} [{task.Status.Status}] inizio {task.RealStartDate:yyyy-MM-dd} fine {task.RealEndDate:yyyy-MM-dd} rilascio {task.PublishDate:yyyy-MM-dd}");

/// <summary>
/// The task with its three date custom fields, two found by name and one by id.
/// </summary>
class PlannedTask : ClickUpTask
{
    /// <summary>
    /// A name lookup takes the first custom field with that exact name.
    /// </summary>
    [ClickUpCustomFieldName("Data Inizio")]
    public DateTime? RealStartDate { get; set; }

    [ClickUpCustomFieldName("Data Fine")]
    public DateTime? RealEndDate { get; set; }

    /// <summary>
    /// With an id the field's name is ignored, so a renamed field still fills this property.
    /// </summary>
    [ClickUpCustomFieldId("c1a5e8d2-3333-4c3e-9a01-5d0e00000003")]
    public DateTime? PublishDate { get; set; }
}
