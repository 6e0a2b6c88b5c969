// Part of the stand-in host (see Program.cs): the data file and the ClickUp API's filtering rules,
// shared by every route that answers from it.
using System.Text.Json.Nodes;
using Microsoft.Extensions.Primitives;

namespace Ralvovan.Stubs.Services;

public class ClickUpData(JsonObject root)
{
    /// <summary>
    /// The order_by values ClickUp accepts, with "duedate" as the client library writes it, and
    /// the task field each sorts on.
    /// </summary>
    private static readonly Dictionary<string, string> OrderFields = new()
    {
        ["id"] = "id", ["created"] = "date_created", ["updated"] = "date_updated", ["duedate"] = "due_date", ["due_date"] = "due_date",
    };

    public static ClickUpData Load(string path) => new(JsonNode.Parse(File.ReadAllText(path)).AsObject());

    public JsonArray Teams => root["teams"].AsArray();
    public IEnumerable<JsonNode> Tasks => root["tasks"].AsArray();
    public IEnumerable<JsonNode> TimeEntries => root["time_entries"].AsArray();

    /// <summary>
    /// ClickUp dates are strings of Unix milliseconds; null where the field is empty.
    /// </summary>
    public static long? Ms(JsonNode node) => node == null ? null : long.Parse(node.GetValue<string>());

    /// <summary>
    /// Filters and orders the tasks as the list and team task requests do, then cuts the page:
    /// 100 tasks a page, counted from zero. Throws ArgumentException for a filter it cannot read.
    /// </summary>
    public List<JsonNode> FilterTasks(IEnumerable<JsonNode> tasks, IQueryCollection query)
    {
        var statuses = query["statuses[]"];
        var assignees = query["assignees[]"];
        // Closed tasks come only when asked for.
        tasks = tasks.Where(t => query["include_closed"] == "true" || (string)t["status"]["type"] != "closed")
            .Where(t => statuses.Count == 0 || statuses.Contains((string)t["status"]["status"], StringComparer.OrdinalIgnoreCase))
            .Where(t => assignees.Count == 0 || t["assignees"].AsArray().Any(a => assignees.Contains(a["id"].ToString())));

        foreach (var field in new[] { "due_date", "date_created", "date_updated", "date_done" })
        {
            var (gt, lt) = (Long(query[field + "_gt"]), Long(query[field + "_lt"]));
            tasks = tasks.Where(t => (gt == null || Ms(t[field]) > gt) && (lt == null || Ms(t[field]) < lt));
        }

        if (!StringValues.IsNullOrEmpty(query["custom_fields"]))
            foreach (var filter in JsonNode.Parse(query["custom_fields"].ToString()).AsArray())
            {
                if ((string)filter["operator"] != "RANGE")
                    throw new ArgumentException($"operator {filter["operator"]} is not supported");

                var (fieldId, min, max) = ((string)filter["field_id"], (long)filter["value"][0], (long)filter["value"][1]);
                tasks = tasks.Where(t => t["custom_fields"].AsArray().FirstOrDefault(f => (string)f["id"] == fieldId)?["value"] is JsonNode value
                    && Ms(value) >= min && Ms(value) <= max);
            }

        var orderBy = query["order_by"].ToString();
        if (!OrderFields.TryGetValue(string.IsNullOrEmpty(orderBy) ? "created" : orderBy, out var orderField))
            throw new ArgumentException($"order_by {orderBy} is not supported");

        var ordered = tasks.OrderBy(t => orderField == "id" ? 0 : Ms(t[orderField]) ?? long.MaxValue).ThenBy(t => (string)t["id"]).ToList();
        if (query["reverse"] == "true")
            ordered.Reverse();

        return ordered.Skip((int)(Long(query["page"]) ?? 0) * 100).Take(100).ToList();
    }

    /// <summary>
    /// Time entries of the team that start within start_date and end_date (Unix milliseconds,
    /// both ends included), for the users listed in assignee (comma-separated ids) when given.
    /// </summary>
    public List<JsonNode> FilterTimeEntries(IQueryCollection query)
    {
        var (start, end) = (Long(query["start_date"]), Long(query["end_date"]));
        var assignees = query["assignee"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
        return this.TimeEntries.Where(e => (start == null || Ms(e["start"]) >= start) && (end == null || Ms(e["start"]) <= end))
            .Where(e => assignees.Length == 0 || assignees.Contains(e["user"]["id"].ToString()))
            .ToList();
    }

    private static long? Long(StringValues value)
        => StringValues.IsNullOrEmpty(value) ? null : long.TryParse(value, out var number) ? number : throw new ArgumentException($"{value} is not a number");
}
