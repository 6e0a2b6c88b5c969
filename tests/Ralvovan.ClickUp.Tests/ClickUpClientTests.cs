/*
 * Tests that run ClickUpClient against a RecordingHandler, which gives back one fixed JSON reply
 * and records the unescaped path and query of the request. Each test can then check both the URL
 * built from an options object and the objects read from the reply. The Task and Entry constants
 * are shared fixtures that are embedded in wrapper replies through raw interpolated strings.
 * PlannedTask lets the tests check how custom fields are copied into attributed properties. The
 * last test calls TasksResponse.FromJson directly, with no HTTP at all.
 */
using System.Net;
using Ralvovan.ClickUp.Attributes;
using Ralvovan.ClickUp.Requests;
using Ralvovan.ClickUp.Responses;

namespace Ralvovan.ClickUp.Tests;

public class ClickUpClientTests
{
    /// <summary>
    /// Dates come as millisecond strings and time_spent as a number of milliseconds. The custom
    /// fields cover five types, and the "Data Fine" field has a null value.
    /// </summary>
    private const string Task = """
        {"id":"t1","name":"Menu","status":{"status":"in progress","type":"custom"},"time_spent":5400000,"url":"https://app.clickup.com/t/t1",
         "date_updated":"1764547200000","list":{"id":"901","name":"Sviluppo"},"assignees":[{"id":7,"username":"anna"}],"tags":[{"name":"backend","creator":7}],
         "custom_fields":[{"id":"f-start","name":"Data Inizio","type":"date","type_config":{},"value":"1764547200000"},
                          {"id":"f-end","name":"Data Fine","type":"date","value":null},
                          {"id":"f-points","name":"Punti","type":"number","value":3},
                          {"id":"f-done","name":"Fatto","type":"checkbox","value":true},
                          {"id":"f-note","name":"Nota","type":"text","value":"ok"}]}
        """;

    /// <summary>
    /// start, end and duration are millisecond strings: 1764585000000 − 1764579600000 = 5,400,000,
    /// which matches duration.
    /// </summary>
    private const string Entry = """
        {"id":"e1","task":{"id":"t1","name":"Menu","status":{"status":"in progress"}},"user":{"id":7,"username":"anna"},
         "start":"1764579600000","end":"1764585000000","duration":"5400000","task_url":"https://app.clickup.com/t/t1",
         "task_location":{"list_name":"Sviluppo"},"task_tags":[{"name":"backend"}]}
        """;

    /// <summary>
    /// Each property is bound to a reply custom field by its name or by its id. The initializers
    /// show which values survive when a field is null or absent.
    /// </summary>
    public class PlannedTask : ClickUpTask
    {
        [ClickUpCustomFieldName("Data Inizio")] public DateTime? RealStartDate { get; set; }
        /// <summary>
        /// The reply's value for this field is null, so the initializer's default remains (checked
        /// in the last test).
        /// </summary>
        [ClickUpCustomFieldName("Data Fine")] public DateTime RealEndDate { get; set; } = new(2000, 1, 1);
        [ClickUpCustomFieldId("f-points")] public int Points { get; set; }
        [ClickUpCustomFieldName("Fatto")] public bool Done { get; set; }
        [ClickUpCustomFieldName("Nota")] public string Note { get; set; }
        [ClickUpCustomFieldName("Assente")] public string Missing { get; set; } = "kept";
        /// <summary>
        /// An id given to the name attribute does not match any field name, so this property stays
        /// null.
        /// </summary>
        [ClickUpCustomFieldName("f-note")] public string ByIdAsName { get; set; }
    }

    [Fact]
    public async Task GetTeams_ReadsTeamsWithMembers()
    {
        var (client, handler) = RecordingHandler.Client("""{"teams":[{"id":"9001","name":"Ralvovan","members":[{"user":{"id":7,"username":"anna","email":"a@x"}}]}]}""");

        var teams = await client.GetTeamsAsync();

        // The recorded path includes the /api/v2/ prefix of the base address.
        Assert.Equal("/api/v2/team", handler.Request);
        Assert.Equal("9001", teams[0].Id);
        Assert.Equal("anna", teams[0].Members[0].User.Username);
    }

    [Fact]
    public async Task GetTask_SendsOptionsAndFillsCustomFields()
    {
        var (client, handler) = RecordingHandler.Client(Task);

        var task = await client.GetTaskAsync<PlannedTask>("t1", new ClickUpGetTaskOptions { CustomTaskIds = true, TeamId = "9001", IncludeSubtasks = true });

        // Options appear in a fixed order, and booleans are written in lower case.
        Assert.Equal("/api/v2/task/t1?custom_task_ids=true&team_id=9001&include_subtasks=true", handler.Request);
        Assert.Equal(new DateTime(2025, 12, 1), task.RealStartDate);
        // 5,400,000 ms ÷ 3,600,000 ms per hour = 1.5 hours.
        Assert.Equal(1.5, TimeSpan.FromMilliseconds(task.TimeSpent.Value).TotalHours);
        Assert.Equal("https://app.clickup.com/t/t1", task.Url.AbsoluteUri);
    }

    [Fact]
    public async Task GetTasks_SendsFiltersWithCustomFieldsAsJson()
    {
        // With $$, single braces stay literal JSON and {{Task}} is the interpolation.
        var (client, handler) = RecordingHandler.Client($$"""{"tasks":[{{Task}}]}""");

        var tasks = await client.GetTasksAsync<PlannedTask>("901", new ClickUpGetTasksOptions
        {
            Page = 1, Statuses = ["to do", "done"], IncludeClosed = true, AssigneeIds = [7, 8], DateUpdatedGt = 10,
            CustomFields = [new CustomFieldRangeFilter("f-start", 1, 2), new CustomFieldFilter("f-note", "=", "ok")],
        });

        // List options repeat with a [] suffix. Custom field filters are sent as one JSON array,
        // and the range filter becomes operator RANGE with a two-element value.
        Assert.Equal("/api/v2/list/901/task?page=1&statuses[]=to do&statuses[]=done&include_closed=true&assignees[]=7&assignees[]=8&date_updated_gt=10"
            + """&custom_fields=[{"field_id":"f-start","operator":"RANGE","value":[1,2]},{"field_id":"f-note","operator":"=","value":"ok"}]""", handler.Request);
        Assert.Equal("Sviluppo", tasks[0].List.Name);
    }

    [Fact]
    public async Task GetTeamTasks_SendsOrderOnlyWhenNotTheDefault()
    {
        var (client, handler) = RecordingHandler.Client("""{"tasks":[]}""");

        await client.GetTeamTasksAsync<ClickUpTask>("9001", new ClickUpGetTeamTasksOptions { SpaceIds = ["s1"], FolderIds = ["f1"], ListIds = [], Tags = ["a"] });
        // The empty ListIds is left out, FolderIds is sent as project_ids[], and unset page and
        // order options add nothing.
        Assert.Equal("/api/v2/team/9001/task?space_ids[]=s1&project_ids[]=f1&tags[]=a", handler.Request);

        await client.GetTeamTasksAsync<ClickUpTask>("9001", new ClickUpGetTeamTasksOptions { OrderBy = ClickUpOrderByOption.DueDate, Reverse = true, Page = 2 });
        // The enum is written in lower case as "duedate", and page comes before order_by.
        Assert.Equal("/api/v2/team/9001/task?page=2&order_by=duedate&reverse=true", handler.Request);
    }

    [Fact]
    public async Task GetTimeEntries_SendsRangeInMillisecondsAndReadsEntries()
    {
        var (client, handler) = RecordingHandler.Client($$"""{"data":[{{Entry}},{"id":"e2","task":"Riunione","start":"0","duration":"-1"}]}""");

        var entries = await client.GetTimeEntriesAsync("9001", new ClickUpGetTimeEntriesOptions
        {
            StartDate = new DateTime(2025, 12, 1), EndDate = new DateTime(2025, 12, 2), AssigneeIds = ["7", "8"], IncludeLocationNames = true, ListId = " ",
        });

        // end_date − start_date = 1764633600000 − 1764547200000 = 86,400,000 ms, one day.
        // Assignees are joined with commas rather than repeated, and the whitespace ListId is not
        // sent.
        Assert.Equal("/api/v2/team/9001/time_entries?start_date=1764547200000&end_date=1764633600000&assignee=7,8&include_location_names=true", handler.Request);
        Assert.Equal("in progress", entries[0].Task.TaskClass.Status.StatusStatus);
        // The entry's start is 1764579600000, which is 32,400,000 ms (9 hours) after start_date,
        // hence 09:00.
        Assert.Equal(new DateTime(2025, 12, 1, 9, 0, 0), entries[0].Start);
        // A plain string task is read into String. A duration of "-1" with no end leaves End null.
        Assert.Equal("Riunione", entries[1].Task.String);
        Assert.Null(entries[1].End);
    }

    [Fact]
    public async Task GetRunningTimeEntry_ReadsEntryOrNull()
    {
        var (client, handler) = RecordingHandler.Client($$"""{"data":{{Entry}}}""");
        Assert.Equal("anna", (await client.GetRunningTimeEntryAsync("9001", new ClickUpGetRunningTimeEntriesOptions { AssigneeId = "7" })).User.Username);
        Assert.Equal("/api/v2/team/9001/time_entries/current?assignee=7", handler.Request);

        (client, handler) = RecordingHandler.Client("""{"data":null}""");
        // When data is null the result is null, and calling without options adds no query.
        Assert.Null(await client.GetRunningTimeEntryAsync("9001"));
        Assert.Equal("/api/v2/team/9001/time_entries/current", handler.Request);
    }

    [Fact]
    public async Task ErrorReply_ThrowsWithStatusCode()
    {
        var (client, _) = RecordingHandler.Client("""{"err":"Token invalid"}""", HttpStatusCode.Unauthorized);

        // A non-success status ends in an HttpRequestException that carries the reply's status
        // code.
        var error = await Assert.ThrowsAsync<HttpRequestException>(client.GetTeamsAsync);

        Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
    }

    [Fact]
    public void TasksResponse_FillsCustomFieldsByIdOrNameAndLeavesMissingOnes()
    {
        // Parses the reply without a client.
        var task = TasksResponse<PlannedTask>.FromJson($$"""{"tasks":[{{Task}}]}""").Tasks[0];

        Assert.Equal(new DateTime(2025, 12, 1), task.RealStartDate);
        Assert.Equal(new DateTime(2000, 1, 1), task.RealEndDate);
        Assert.Equal(3, task.Points);
        Assert.True(task.Done);
        Assert.Equal("ok", task.Note);
        // "Assente" is not among the reply's fields, so the initializer's value remains.
        Assert.Equal("kept", task.Missing);
        Assert.Null(task.ByIdAsName);
    }
}
