/*
 * Shows the same two-date form as the team tasks page and, on submit, asks the API for the team's
 * time entries in that range, then downloads them as an Excel sheet with one row per entry.
 * SubmitAsync either fills and saves the workbook, then hands it to DownloadFileService, or stores
 * the API error for BuildRenderTree to show as an alert. Unlike the task export, durations arrive
 * as text and are parsed here, running timers are measured up to now, and the task status is
 * written upper-cased.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ralvovan.Commons.CSharp.Utilities;
using Ralvovan.Planner.Internal.Contracts.Tasks.GetTeamTasks;
using Ralvovan.Planner.Internal.Helpers;
using Ralvovan.Planner.Internal.Helpers.Extensions;
using Ralvovan.Planner.Internal.Services;
using Ralvovan.Planner.Internal.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DataForm;

namespace Ralvovan.Planner.Internal.Pages;

[Authorize]
[Route("/teamTimeEntries")]
public class TeamTimeEntriesPage : ComponentBase
{
    [Inject]
    private InternalApiClient ApiClient { get; set; }

    [Inject]
    private DownloadFileService DownloadFileService { get; set; }

    private GetTeamTasksRequest Input { get; set; } = new();
    private string ErrorMessage { get; set; }

    private async Task SubmitAsync()
    {
        // If either injected service is missing, submitting does nothing and shows no error.
        if (ApiClient == null || DownloadFileService == null)
        {
            return;
        }

        // Uses the same request type as the team tasks page, so the form binds the same two dates.
        var result = await ApiClient.GetTeamTimeEntries(Input);
        if (result.IsSuccess)
        {
            this.ErrorMessage = null;
            if (result.Value?.Count > 0)
            {
                using (var workbook = new ExcelWorkbook("Tempi Tracciati"))
                {
                    var sheet = workbook.GetSheet(0);
                    var headerStyle = ExcelUtil.GetHeaderStyle(workbook);

                    sheet.Header(headerStyle, "Lista");
                    sheet.Header(headerStyle, "Utente");
                    // Here Tempo is column 5 and Stato Task follows Task; keep these headers and
                    // the row.Add calls below in the same order.
                    sheet.Header(headerStyle, "Tags");
                    sheet.Header(headerStyle, "Data Inizio");
                    sheet.Header(headerStyle, "Data Fine");
                    sheet.Header(headerStyle, "Tempo");
                    sheet.Header(headerStyle, "Task");
                    sheet.Header(headerStyle, "Stato Task");
                    sheet.Header(headerStyle, "Id");
                    sheet.Header(headerStyle, "Link");

                    var table = new ExcelDataTable();
                    foreach (var item in result.Value)
                    {
                        var row = new ExcelDataRow();
                        // Location, user and tags may be missing; the null-conditional chains pass
                        // null on rather than failing.
                        row.Add(item.TaskLocation?.ListName);
                        row.Add(item.User?.Username);
                        row.Add(StringUtil.Join(", ", item.TaskTags?.Select(x => x.Name)));
                        // Start and End keep their time of day, unlike the task export, which
                        // keeps only the date.
                        row.Add(item.Start);
                        row.Add(item.End);
                        // Duration arrives as text in milliseconds. Commas are turned into dots
                        // and the text is parsed with the invariant culture, so "3600000,5" and
                        // "3600000.5" both give about 1 hour. A running timer has minus its start
                        // instant instead, so its hours are the time elapsed until now.
                        var duration = Convert.ToDouble(item.Duration.Replace(",", "."), CultureInfo.InvariantCulture);
                        row.Add(TimeSpan.FromMilliseconds(duration < 0 ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + duration : duration).TotalHours);
                        row.Add(item.Task.TaskClass?.Name);
                        // The status is upper-cased; a missing task class or status leaves the
                        // value null.
                        row.Add(item.Task.TaskClass?.Status?.StatusStatus?.ToUpper());
                        row.Add(item.Task.TaskClass?.Id);
                        row.Add(item.TaskUrl?.AbsoluteUri);
                        table.Add(row);
                    }

                    sheet.ImportTable(table);
                    // Counted from zero in the header order, 3 and 4 are the start and end columns
                    // and 5 is Tempo.
                    sheet.FormatDate(3, 4);
                    sheet.FormatDecimal(2, 5);
                    sheet.SetAutoFilter();
                    sheet.SetAutofit();

                    using (MemoryStream stream = new())
                    {
                        workbook.Workbook.SaveAs(stream);
                        // Rewinds after writing so that the download reads the whole file from the
                        // start.
                        stream.Position = 0;

                        await this.DownloadFileService.SaveAsAsync($"Tempi tracciati {this.Input.StartDate:yyyy-MM-dd} {this.Input.EndDate:yyyy-MM-dd}.xlsx", stream);
                    }
                }
            }
        }
        else
        {
            // A failure with no Error leaves ErrorMessage null, so no alert appears.
            this.ErrorMessage = result.Error?.Message;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SfDataForm>(0);
        __builder.AddComponentParameter(1, "ID", "team-tasks-form");
        __builder.AddComponentParameter(2, "Model", this.Input);
        __builder.AddComponentParameter(3, "ButtonsAlignment", FormButtonsAlignment.Right);
        __builder.AddComponentParameter(4, "Width", "50%");
        // This page is the receiver, so it re-renders after SubmitAsync and shows any new error.
        __builder.AddComponentParameter(5, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, this.SubmitAsync));
        __builder.AddAttribute(6, "ChildContent", (RenderFragment)(formBuilder =>
        {
            formBuilder.OpenComponent<FormValidator>(7);
            formBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(validatorBuilder =>
            {
                validatorBuilder.OpenComponent<DataAnnotationsValidator>(9);
                validatorBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();

            formBuilder.OpenComponent<FormItems>(11);
            formBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<FormItem>(13);
                itemsBuilder.AddComponentParameter(14, "Field", "StartDate");
                itemsBuilder.AddComponentParameter(15, "ID", "StartDate");
                itemsBuilder.CloseComponent();

                itemsBuilder.OpenComponent<FormItem>(17);
                itemsBuilder.AddComponentParameter(18, "Field", "EndDate");
                itemsBuilder.AddComponentParameter(19, "ID", "EndDate");
                itemsBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();
        }));
        __builder.CloseComponent();

        if (!string.IsNullOrEmpty(this.ErrorMessage))
        {
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "alert alert-danger mt-4");
            __builder.AddAttribute(22, "role", "alert");
            __builder.AddContent(23, this.ErrorMessage);
            __builder.CloseElement();
        }
    }
}
