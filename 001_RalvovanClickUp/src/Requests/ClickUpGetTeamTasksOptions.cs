using System.Text;
using System.Text.Json;
using Ralvovan.ClickUp.Helpers;

namespace Ralvovan.ClickUp.Requests;

public class ClickUpGetTeamTasksOptions
{
    /// <summary>
    /// Use this field to paginate responses by passing in a number. Each response returns 100 tasks.
    /// </summary>
    public int Page { get; set; }

    /// <summary>
    /// Order response by the field passed. Options are id, created, updated and due date.
    /// </summary>
    public ClickUpOrderByOption OrderBy { get; set; } = ClickUpOrderByOption.Created;

    /// <summary>
    /// You can reverse the sort order by passing reverse=true.
    /// </summary>
    public bool Reverse { get; set; }

    /// <summary>
    /// Set to true to include subtasks in the response.
    /// </summary>
    public bool Subtasks { get; set; }

    /// <summary>
    /// Filter tasks by one or more Space ids.
    /// </summary>
    public string[] SpaceIds { get; set; }

    /// <summary>
    /// Filter tasks by one or more Folder ids.
    /// </summary>
    public string[] FolderIds { get; set; }

    /// <summary>
    /// Filter tasks by one or more List ids.
    /// </summary>
    public string[] ListIds { get; set; }

    /// <summary>
    /// Filter tasks by custom task status. For example, "Open" or "Closed". Uses the status name, not the status type.
    /// </summary>
    public string[] Statuses { get; set; }

    /// <summary>
    /// Set to true to include closed tasks in the response.
    /// </summary>
    public bool IncludeClosed { get; set; }

    /// <summary>
    /// Filter tasks by Assignee using the user ids.
    /// </summary>
    public long[] AssigneeIds { get; set; }

    /// <summary>
    /// Filter tasks by one or more Tag names.
    /// </summary>
    public string[] Tags { get; set; }

    /// <summary>
    /// Filter tasks by due dates greater than a value.
    /// </summary>
    public long DueDateGt { get; set; }

    /// <summary>
    /// Filter tasks by due dates less than a value.
    /// </summary>
    public long DueDateLt { get; set; }

    /// <summary>
    /// Filter tasks by date created greater than a value.
    /// </summary>
    public long DateCreatedGt { get; set; }

    /// <summary>
    /// Filter tasks by date created less than a value.
    /// </summary>
    public long DateCreatedLt { get; set; }

    /// <summary>
    /// Filter tasks by date updated greater than a value.
    /// </summary>
    public long DateUpdatedGt { get; set; }

    /// <summary>
    /// Filter tasks by date updated less than a value.
    /// </summary>
    public long DateUpdatedLt { get; set; }

    /// <summary>
    /// Filter tasks by date done greater than a value.
    /// </summary>
    public long DateDoneGt { get; set; }

    /// <summary>
    /// Filter tasks by date done less than a value.
    /// </summary>
    public long DateDoneLt { get; set; }

    /// <summary>
    /// Filter tasks by any Custom Field. For example name result /api/v2/team/{team_id}/task?custom_fields=[{"field_id":"57b94135-58ed-441b-906d-db3eb8692571","operator":"=","value":"short-text"}]
    /// </summary>
    public CustomFieldFilter[] CustomFields { get; set; }

    /// <summary>
    /// Builds the query without a leading '?'; every present parameter is written as
    /// "&amp;name=value" and the first '&amp;' is trimmed at the end. With no filters set the
    /// result is an empty string. Ids and numbers are appended as they stand; status and tag names
    /// and the custom field JSON are URL-escaped, so '&amp;', '+' or '#' in them stay in the value.
    /// </summary>
    internal string ToQueryString()
    {
        var builder = new StringBuilder();
        // Zero is the first page, so it is left out.
        if (Page > 0)
            builder.Append($"&page={Page}");

        // Created is the default and is omitted; other values are sent lowercased, so DueDate
        // becomes "duedate".
        if (OrderBy != ClickUpOrderByOption.Created)
            builder.Append($"&order_by={OrderBy.ToString().ToLower()}");

        if (Reverse)
            builder.Append("&reverse=true");

        if (Subtasks)
            builder.Append("&subtasks=true");

        // Array filters repeat the key with "[]" once per element, e.g. two spaces give
        // "space_ids[]=a&space_ids[]=b". Null and empty arrays add nothing.
        if (SpaceIds?.Length > 0)
            foreach (var spaceId in SpaceIds)
                builder.Append($"&space_ids[]={spaceId}");

        // Folder ids go out under the key "project_ids[]", not "folder_ids".
        if (FolderIds?.Length > 0)
            foreach (var folderId in FolderIds)
                builder.Append($"&project_ids[]={folderId}");

        if (ListIds?.Length > 0)
            foreach (var listId in ListIds)
                builder.Append($"&list_ids[]={listId}");

        if (Statuses?.Length > 0)
            foreach (var status in Statuses)
                builder.Append($"&statuses[]={Uri.EscapeDataString(status)}");

        if (IncludeClosed)
            builder.Append("&include_closed=true");

        if (AssigneeIds?.Length > 0)
            foreach (var assigneeId in AssigneeIds)
                builder.Append($"&assignees[]={assigneeId}");

        if (Tags?.Length > 0)
            foreach (var tag in Tags)
                builder.Append($"&tags[]={Uri.EscapeDataString(tag)}");

        // Date bounds are raw longs; zero or negative means "not set" and is skipped.
        if (DueDateGt > 0)
            builder.Append($"&due_date_gt={DueDateGt}");

        if (DueDateLt > 0)
            builder.Append($"&due_date_lt={DueDateLt}");

        if (DateCreatedGt > 0)
            builder.Append($"&date_created_gt={DateCreatedGt}");

        if (DateCreatedLt > 0)
            builder.Append($"&date_created_lt={DateCreatedLt}");

        if (DateUpdatedGt > 0)
            builder.Append($"&date_updated_gt={DateUpdatedGt}");

        if (DateUpdatedLt > 0)
            builder.Append($"&date_updated_lt={DateUpdatedLt}");

        if (DateDoneGt > 0)
            builder.Append($"&date_done_gt={DateDoneGt}");

        if (DateDoneLt > 0)
            builder.Append($"&date_done_lt={DateDoneLt}");

        // Custom field filters are sent as one JSON array in a single parameter, serialized with
        // the shared options so the relaxed encoder keeps characters like quotes and '='
        // unescaped in the JSON, which is then URL-escaped as a whole.
        if (CustomFields?.Length > 0)
            builder.Append($"&custom_fields={Uri.EscapeDataString(JsonSerializer.Serialize(CustomFields, ClickUpJsonOptions.Options))}");

        return builder.ToString().TrimStart('&');
    }
}

public enum ClickUpOrderByOption
{
    /// <summary>
    /// Must stay the first member: as the default value it is the one ToQueryString never sends.
    /// </summary>
    Created,
    Id,
    Updated,
    DueDate
}
