/*
 * Builds the query string for a time-entries request from optional filters. Each set filter is
 * appended as "&name=value" and the leading '&' is trimmed. With nothing set, the result is empty.
 * Values are appended as they stand, without URL escaping.
 */
using System.Text;
using Ralvovan.ClickUp.Utilities;

namespace Ralvovan.ClickUp.Requests;

public class ClickUpGetTimeEntriesOptions
{
    public DateTime? StartDate { get; set; } = null;
    public DateTime? EndDate { get; set; } = null;
    public string[] AssigneeIds { get; set; }
    public bool IncludeTaskTags { get; set; } = false;
    public bool IncludeLocationNames { get; set; } = false;
    public string SpaceId { get; set; } = null;

    public string FolderId { get; set; } = null;

    public string ListId { get; set; } = null;

    public string TaskId { get; set; } = null;
    public bool CustomTaskIds { get; set; } = false;
    public string TeamId { get; set; } = null;

    internal string ToQueryString()
    {
        var builder = new StringBuilder();
        // Dates pass through DateTimeUtil.ToUnixTimeMilliseconds before being written.
        if (StartDate is not null)
            builder.Append($"&start_date={DateTimeUtil.ToUnixTimeMilliseconds(StartDate.Value)}");

        if (EndDate is not null)
            builder.Append($"&end_date={DateTimeUtil.ToUnixTimeMilliseconds(EndDate.Value)}");

        // All assignees go into one comma-joined parameter, for example ["1","2"] gives
        // "assignee=1,2".
        if (AssigneeIds?.Length > 0)
            builder.Append($"&assignee={string.Join(',', AssigneeIds)}");

        if (IncludeTaskTags)
            builder.Append($"&include_task_tags=true");

        if (IncludeLocationNames)
            builder.Append($"&include_location_names=true");

        // Null, empty or whitespace-only ids are skipped entirely.
        if (!string.IsNullOrWhiteSpace(SpaceId))
            builder.Append($"&space_id={SpaceId}");

        if (!string.IsNullOrWhiteSpace(FolderId))
            builder.Append($"&folder_id={FolderId}");

        if (!string.IsNullOrWhiteSpace(ListId))
            builder.Append($"&list_id={ListId}");

        if (!string.IsNullOrWhiteSpace(TaskId))
            builder.Append($"&task_id={TaskId}");

        if (CustomTaskIds)
            builder.Append($"&custom_task_ids=true");

        if (!string.IsNullOrWhiteSpace(TeamId))
            builder.Append($"&team_id={TeamId}");

        // Removes only the first separator, since every parameter is prefixed with '&'.
        return builder.ToString().TrimStart('&');
    }
}
