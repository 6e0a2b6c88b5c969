/*
 * Renders the team tasks and team time entries pages over PlannerContext. PlannerContext serves
 * each internal API call with the fixed Reply and Status, records its path and query, and keeps
 * the workbook handed to the browser download. Each test fills the date form, submits it and reads
 * the downloaded sheet back, or checks the error shown.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using Ralvovan.Planner.Internal.Pages;

namespace Ralvovan.Planner.Internal.Tests;

public class PageTests : PlannerContext
{
    [Fact]
    public void TeamTasks_DownloadsWorkbookOfTheRange()
    {
        this.Reply = """
            {"tasks":[{"id":"t1","name":"Menu","time_spent":5400000,"url":"https://app.clickup.com/t/t1","list":{"id":"901","name":"Sviluppo"},
              "assignees":[{"id":1,"username":"anna"},{"id":2,"username":"marco"}],"tags":[{"name":"backend"},{"name":"urgente"}],
              "custom_fields":[{"id":"a","name":"Data Inizio","type":"date","value":"1793577600000"},{"id":"b","name":"Data Fine","type":"date"},
                               {"id":"c","name":"Data Rilascio","type":"date","value":"1794355200000"}]},
             {"id":"t2","name":"Login","url":"https://app.clickup.com/t/t2","list":{"id":"902","name":"Supporto"},"assignees":[]}]}
            """;
        var page = this.Render<TeamTasksPage>();

        Submit(page, "2026-11-01", "2026-11-30");

        // Submitting runs asynchronously, so the test waits for the single download call.
        page.WaitForAssertion(() => Assert.Single(this.JSInterop.Invocations["downloadFileFromStream"]));
        Assert.Equal("/api/tasks/team?startDate=2026-11-01&endDate=2026-11-30", this.Requests.Single());
        var (name, sheet) = this.Download();
        Assert.Equal("Task totali 2026-11-01 2026-11-30.xlsx", name);
        // The sheet name differs from the file's title.
        Assert.Equal("Task Personali", sheet.Name);
        Assert.Equal(["Lista", "Utente", "Tag", "Data Inizio", "Data Fine", "Data Rilascio", "Task", "Tempo", "Id", "Link"],
            sheet.Row(1).Cells(1, 10).Select(x => x.GetString()));
        Assert.True(sheet.Cell(1, 1).Style.Font.Bold);
        // Assignees and tags are each joined with ", ".
        Assert.Equal(["Sviluppo", "anna, marco", "backend, urgente"], sheet.Row(2).Cells(1, 3).Select(x => x.GetString()));
        Assert.Equal(new DateTime(2026, 11, 02), sheet.Cell(2, 4).GetDateTime());
        Assert.Equal("dd/MM/yyyy", sheet.Cell(2, 4).Style.NumberFormat.Format);
        // The "Data Fine" field has no value, so its cell stays empty.
        Assert.True(sheet.Cell(2, 5).IsEmpty());
        Assert.Equal(new DateTime(2026, 11, 11), sheet.Cell(2, 6).GetDateTime());
        // 5,400,000 ms is 1.5 hours, written as a number with two decimals.
        Assert.Equal(1.5, sheet.Cell(2, 8).GetDouble());
        Assert.Equal("#,##0.00", sheet.Cell(2, 8).Style.NumberFormat.Format);
        Assert.Equal(["Menu", "1.5", "t1", "https://app.clickup.com/t/t1"], sheet.Row(2).Cells(7, 10).Select(x => x.GetString()));
        // A task with no assignees or tags gets empty text, and with no time_spent its time is 0.
        Assert.Equal(["", "", "0"], sheet.Row(3).Cells(2, 3).Select(x => x.GetString()).Append(sheet.Cell(3, 8).GetString()));
        Assert.True(sheet.AutoFilter.IsEnabled);
    }

    [Fact]
    public void TeamTasks_ShowsTheApiMessageAndRefusesAnEmptyDate()
    {
        (this.Reply, this.Status) = ("""{"message":"La data di fine precede quella di inizio"}""", HttpStatusCode.BadRequest);
        var page = this.Render<TeamTasksPage>();

        // An empty end date is stopped by validation before any request is sent.
        Submit(page, "2026-11-30", "");
        Assert.Empty(this.Requests);
        Assert.Equal("Inserisci la data di fine", page.Find(".validation-message").TextContent);

        Submit(page, "2026-11-30", "2026-11-01");
        // On a failed call, the API's message text is shown.
        page.WaitForAssertion(() => Assert.Equal("La data di fine precede quella di inizio", page.Find(".alert-danger").TextContent));

        (this.Reply, this.Status) = ("", HttpStatusCode.InternalServerError);
        page.Find("form").Submit();
        // With an empty error body, the status code and reason phrase are shown instead, and no
        // download is started.
        page.WaitForAssertion(() => Assert.Equal("500 Internal Server Error", page.Find(".alert-danger").TextContent));
        Assert.Empty(this.JSInterop.Invocations["downloadFileFromStream"]);
    }

    [Fact]
    public void TeamTimeEntries_DownloadsWorkbookOfTheRange()
    {
        // A timer started two hours ago and still running.
        var started = DateTimeOffset.UtcNow.AddHours(-2).ToUnixTimeMilliseconds();
        // The entry duration of "-started" marks the second entry as a timer still running.
        this.Reply = $$$"""
            {"data":[{"id":"e1","task":{"id":"t1","name":"Menu","status":{"status":"in progress"}},"user":{"id":1,"username":"anna"},
              "start":"1793613600000","end":"1793622600000","duration":"9000000","task_url":"https://app.clickup.com/t/t1",
              "task_location":{"list_name":"Sviluppo"},"task_tags":[{"name":"backend"}]},
              {"id":"e2","task":{"id":"t2","name":"Menu"},"start":"{{{started}}}","duration":"-{{{started}}}"}]}
            """;
        var page = this.Render<TeamTimeEntriesPage>();

        Submit(page, "2026-11-01", "2026-11-30");

        page.WaitForAssertion(() => Assert.Single(this.JSInterop.Invocations["downloadFileFromStream"]));
        Assert.Equal("/api/timeEntries/team?startDate=2026-11-01&endDate=2026-11-30", this.Requests.Single());
        var (name, sheet) = this.Download();
        Assert.Equal("Tempi tracciati 2026-11-01 2026-11-30.xlsx", name);
        Assert.Equal("Tempi Tracciati", sheet.Name);
        Assert.Equal(["Lista", "Utente", "Tags", "Data Inizio", "Data Fine", "Tempo", "Task", "Stato Task", "Id", "Link"],
            sheet.Row(1).Cells(1, 10).Select(x => x.GetString()));
        Assert.Equal(["Sviluppo", "anna", "backend"], sheet.Row(2).Cells(1, 3).Select(x => x.GetString()));
        // This start is 36,000,000 ms (10 hours) after the "Data Inizio" value in the first test,
        // hence 10:00.
        Assert.Equal(new DateTime(2026, 11, 2, 10, 0, 0), sheet.Cell(2, 4).GetDateTime());
        // 9,000,000 ms ÷ 3,600,000 = 2.5 hours.
        Assert.Equal(2.5, sheet.Cell(2, 6).GetDouble());
        // The task status is written in capital letters.
        Assert.Equal(["Menu", "IN PROGRESS", "t1", "https://app.clickup.com/t/t1"], sheet.Row(2).Cells(7, 10).Select(x => x.GetString()));
        // The running entry is timed up to now, about two hours. The range allows for the time the
        // test takes to run.
        Assert.InRange(sheet.Cell(3, 6).GetDouble(), 1.99, 2.01);
    }
}
