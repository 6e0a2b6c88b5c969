/*
 * Turns the optional assignee filter into query text for a request for running time entries.
 */
using System.Text;

namespace Ralvovan.ClickUp.Requests
{
    public class ClickUpGetRunningTimeEntriesOptions
    {
        public string AssigneeId { get; set; }

        internal string ToQueryString()
        {
            var queryParams = new StringBuilder();
            if (!string.IsNullOrEmpty(AssigneeId)) queryParams.Append($"&assignee={AssigneeId}");
            // Trims the leading '&'. AssigneeId "42" yields "assignee=42", and a null or empty
            // AssigneeId yields an empty string.
            return queryParams.ToString().TrimStart('&');
        }
    }
}
