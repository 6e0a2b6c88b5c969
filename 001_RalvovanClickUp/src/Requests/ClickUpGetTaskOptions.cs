/*
 * Collects optional settings for fetching one task and turns them into query text. A parameter is
 * appended only for each true flag or a non-empty TeamId.
 */
using System.Text;

namespace Ralvovan.ClickUp.Requests
{
    public class ClickUpGetTaskOptions
    {
        public bool CustomTaskIds { get; set; }
        public string TeamId { get; set; }
        public bool IncludeSubtasks { get; set; }
        public bool IncludeMarkdownDescription { get; set; }

        internal string ToQueryString()
        {
            var queryParams = new StringBuilder();
            if (CustomTaskIds) queryParams.Append("&custom_task_ids=true");
            if (!string.IsNullOrEmpty(TeamId)) queryParams.Append($"&team_id={TeamId}");
            if (IncludeSubtasks) queryParams.Append("&include_subtasks=true");
            if (IncludeMarkdownDescription) queryParams.Append("&include_markdown_description=true");
            // With CustomTaskIds true and TeamId "9", the result is
            // "custom_task_ids=true&team_id=9". With nothing set, it is an empty string.
            return queryParams.ToString().TrimStart('&');
        }
    }
}
