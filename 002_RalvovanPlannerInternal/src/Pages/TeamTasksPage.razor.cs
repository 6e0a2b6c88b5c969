/*
 * Shows a two-date form and, on submit, asks the API for the team's tasks in that range, then
 * downloads them as an Excel sheet with one row per task. SubmitAsync is the form's submit
 * callback. It either builds the workbook in memory and hands the stream to DownloadFileService,
 * or stores the API error text. BuildRenderTree shows that text as an alert under the form. Input
 * is both the form's model and the request sent, so the dates typed are the ones queried and used
 * in the file name.
 */
using System;
using System.Collections.Generic;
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
[Route("/teamTasks")]
public class TeamTasksPage : ComponentBase
{
    [Inject]
    private InternalApiClient ApiClient { get; set; }

    [Inject]
    private DownloadFileService DownloadFileService { get; set; }

    private GetTeamTasksRequest Input { get; set; } = new();
    private string ErrorMessage { get; set; }

    /// <summary>
    /// Runs after the form submits. A successful call clears an earlier error, and when it returns
    /// nothing, nothing is downloaded.
    /// </summary>
    private async Task SubmitAsync()
    {
        var result = await this.ApiClient.GetTeamTasks(this.Input);
        if (result.IsSuccess)
        {
            this.ErrorMessage = null;
            // A null list makes the lifted comparison false, just like an empty list.
            if (result.Value?.Count > 0)
            {
                // The workbook is disposed only after the stream has been saved and handed to the
                // download service.
                using (var workbook = new ExcelWorkbook("Task Personali"))
                {
                    var sheet = workbook.GetSheet(0);
                    var headerStyle = ExcelUtil.GetHeaderStyle(workbook);

                    // Keep this header order identical to the order of row.Add calls below, since
                    // cells are added one after another.
                    sheet.Header(headerStyle, "Lista");
                    sheet.Header(headerStyle, "Utente");
                    sheet.Header(headerStyle, "Tag");
                    sheet.Header(headerStyle, "Data Inizio");
                    sheet.Header(headerStyle, "Data Fine");
                    sheet.Header(headerStyle, "Data Rilascio");
                    sheet.Header(headerStyle, "Task");
                    sheet.Header(headerStyle, "Tempo");
                    sheet.Header(headerStyle, "Id");
                    sheet.Header(headerStyle, "Link");

                    var table = new ExcelDataTable();
                    foreach (var item in result.Value)
                    {
                        var row = new ExcelDataRow();
                        row.Add(item.List.Name);
                        // Usernames are joined with ", ", so two assignees give one cell with both
                        // names.
                        row.Add(StringUtil.Join(", ", item.Assignees.Select(x => x.Username)));
                        row.Add(StringUtil.Join(", ", item.Tags?.Select(x => x.Name)));
                        // .Date keeps only the calendar day; a missing date stays null.
                        row.Add(item.RealStartDate?.Date);
                        row.Add(item.RealEndDate?.Date);
                        row.Add(item.PublishDate?.Date);
                        row.Add(item.Name);
                        // TimeSpent is in milliseconds and a missing value counts as zero:
                        // 5,400,000 ms gives 1.5 hours.
                        row.Add(TimeSpan.FromMilliseconds(item.TimeSpent ?? 0).TotalHours);
                        row.Add(item.Id);
                        row.Add(item.Url.AbsoluteUri);
                        table.Add(row);
                    }

                    sheet.ImportTable(table);
                    // Counted from zero in the header order, 3, 4 and 5 are the date columns and 7
                    // is Tempo.
                    sheet.FormatDate(3, 4, 5);
                    sheet.FormatDecimal(2, 7);
                    sheet.SetAutoFilter();
                    sheet.SetAutofit();

                    using (MemoryStream stream = new())
                    {
                        workbook.Workbook.SaveAs(stream);
                        // Rewinds after writing; otherwise the download would read from the end of
                        // the stream and get nothing.
                        stream.Position = 0;

                        // Both dates use yyyy-MM-dd, so the file name carries the queried range.
                        await this.DownloadFileService.SaveAsAsync($"Task totali {this.Input.StartDate:yyyy-MM-dd} {this.Input.EndDate:yyyy-MM-dd}.xlsx", stream);
                    }
                }
            }
        }
        else
        {
            // A failure with no Error leaves ErrorMessage null, and then no alert is drawn.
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
        // This page is the receiver, so it re-renders when SubmitAsync finishes and the alert
        // reflects the new ErrorMessage.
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
                // Field values are strings that must match GetTeamTasksRequest property names.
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
