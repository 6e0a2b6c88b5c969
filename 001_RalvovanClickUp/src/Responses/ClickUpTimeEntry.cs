using System.Text.Json.Serialization;
using Ralvovan.ClickUp.ValueTypes;

namespace Ralvovan.ClickUp.Responses;

public class ClickUpTimeEntry
{
    [JsonPropertyName("id")]
    public string Id { get; set; }
    /// <summary>
    /// A task object, or plain text where the entry is not tied to a task.
    /// </summary>
    [JsonPropertyName("task")]
    public ClickUpTimeEntryTaskOrString Task { get; set; }
    [JsonPropertyName("wid")]
    public string Wid { get; set; }
    [JsonPropertyName("user")]
    public ClickUpTeamUser User { get; set; }
    [JsonPropertyName("billable")]
    public bool Billable { get; set; }
    [JsonPropertyName("start")]
    public DateTime Start { get; set; }
    /// <summary>
    /// Null while the entry is still running.
    /// </summary>
    [JsonPropertyName("end")]
    public DateTime? End { get; set; }
    /// <summary>
    /// Milliseconds as text; a running entry has a negative value.
    /// </summary>
    [JsonPropertyName("duration")]
    public string Duration { get; set; }
    [JsonPropertyName("description")]
    public string Description { get; set; }
    [JsonPropertyName("source")]
    public string Source { get; set; }
    [JsonPropertyName("at")]
    public DateTime? At { get; set; }
    [JsonPropertyName("task_location")]
    public ClickUpTimeEntryTaskLocation TaskLocation { get; set; }
    [JsonPropertyName("task_tags")]
    public List<ClickUpTimeEntryTaskTag> TaskTags { get; set; }
    [JsonPropertyName("task_url")]
    public Uri TaskUrl { get; set; }
}

public class ClickUpTimeEntryTask
{
    [JsonPropertyName("id")]
    public string Id { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; }
    [JsonPropertyName("status")]
    public ClickUpTimeEntryTaskStatus Status { get; set; }
    [JsonPropertyName("custom_type")]
    public string CustomType { get; set; }
}

public class ClickUpTimeEntryTaskStatus
{
    /// <summary>
    /// Named StatusStatus because the JSON key "status" repeats the parent's name.
    /// </summary>
    [JsonPropertyName("status")]
    public string StatusStatus { get; set; }
    [JsonPropertyName("color")]
    public string Color { get; set; }
    [JsonPropertyName("type")]
    public string Type { get; set; }
}
