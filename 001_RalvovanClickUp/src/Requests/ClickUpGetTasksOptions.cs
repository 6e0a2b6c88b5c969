using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;
using Ralvovan.ClickUp.ValueTypes;

namespace Ralvovan.ClickUp.Requests
{
    public class ClickUpGetTasksOptions
    {
        public bool Archived { get; set; }
        public bool IncludeMarkdownDescription { get; set; }
        public int Page { get; set; }
        public ClickUpOrderByOption OrderBy { get; set; }
        public bool Reverse { get; set; }
        public bool Subtasks { get; set; }
        public string[] Statuses { get; set; }
        public bool IncludeClosed { get; set; }
        public long[] AssigneeIds { get; set; }
        public string[] Tags { get; set; }
        public long DueDateGt { get; set; }
        public long DueDateLt { get; set; }
        public long DateCreatedGt { get; set; }
        public long DateCreatedLt { get; set; }
        public long DateUpdatedGt { get; set; }
        public long DateUpdatedLt { get; set; }
        public long DateDoneGt { get; set; }
        public long DateDoneLt { get; set; }

        /// <summary>
        /// To filter by various custom values we can pass this parameter as an array of objects.
        /// The following shows all values required to be passed within the array object.
        /// The value for the operator can be:
        /// =, &lt;, &lt;=, &gt;, &gt;=, !=,
        /// IS NULL, IS NOT NULL, IS NULL OR = '',
        /// IS NOT NULL AND != '',
        /// RANGE, ANY, ALL, NONE, NOT_ANY, NOT_ALL
        /// </summary>
        public CustomFieldFilter[] CustomFields { get; set; }

        /// <summary>
        /// Builds the query in a fixed order, leaving out every field that is zero, false, null or
        /// empty; all defaults give "".
        /// </summary>
        internal string ToQueryString()
        {
            var queryParams = new StringBuilder();
            if (Archived) queryParams.Append("&archived=true");
            if (IncludeMarkdownDescription) queryParams.Append("&include_markdown_description=true");
            // Page zero is left out, so the first page is requested by omission rather than by
            // "page=0".
            if (Page > 0) queryParams.Append($"&page={Page}");
            // The default enum member is never sent; a member named DueDate would be sent as
            // "order_by=duedate".
            if (OrderBy != default) queryParams.Append($"&order_by={OrderBy.ToString().ToLower()}");
            if (Reverse) queryParams.Append("&reverse=true");
            if (Subtasks) queryParams.Append("&subtasks=true");
            // Array filters repeat the key once per item, for example two statuses give
            // "statuses[]=a&statuses[]=b".
            if (Statuses is { Length: > 0 }) foreach (var status in Statuses) queryParams.Append($"&statuses[]={Uri.EscapeDataString(status)}");
            if (IncludeClosed) queryParams.Append("&include_closed=true");
            if (AssigneeIds is { Length: > 0 }) foreach (var assigneeId in AssigneeIds) queryParams.Append($"&assignees[]={assigneeId}");
            if (Tags is { Length: > 0 }) foreach (var tag in Tags) queryParams.Append($"&tags[]={Uri.EscapeDataString(tag)}");
            // Dates are sent as raw numbers and only when greater than zero, so zero or negative
            // values cannot be used as bounds.
            if (DueDateGt > 0) queryParams.Append($"&due_date_gt={DueDateGt}");
            if (DueDateLt > 0) queryParams.Append($"&due_date_lt={DueDateLt}");
            if (DateCreatedGt > 0) queryParams.Append($"&date_created_gt={DateCreatedGt}");
            if (DateCreatedLt > 0) queryParams.Append($"&date_created_lt={DateCreatedLt}");
            if (DateUpdatedGt > 0) queryParams.Append($"&date_updated_gt={DateUpdatedGt}");
            if (DateUpdatedLt > 0) queryParams.Append($"&date_updated_lt={DateUpdatedLt}");
            if (DateDoneGt > 0) queryParams.Append($"&date_done_gt={DateDoneGt}");
            if (DateDoneLt > 0) queryParams.Append($"&date_done_lt={DateDoneLt}");
            // The filters are sent as a JSON array in one parameter, URL-escaped; the shared options
            // and the JsonPropertyName attributes set the key names.
            if (CustomFields is { Length: > 0 }) queryParams.Append($"&custom_fields={Uri.EscapeDataString(JsonSerializer.Serialize(CustomFields, ClickUpJsonOptions.Options))}");
            // Removes only the ampersand that every appended pair starts with.
            return queryParams.ToString().TrimStart('&');
        }
    }
}
