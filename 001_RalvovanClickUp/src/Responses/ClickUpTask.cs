using System.Text.Json;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.ValueTypes;

namespace Ralvovan.ClickUp.Responses;

/// <summary>
/// A task as the task replies send it. Not sealed: a caller derives from it to add properties
/// marked with the custom-field attributes, which are filled when tasks are read.
/// </summary>
public class ClickUpTask
{
    [JsonPropertyName("id")]
    public string Id { get; set; }
    [JsonPropertyName("custom_id")]
    public string CustomId { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; }
    [JsonPropertyName("text_content")]
    public string TextContent { get; set; }
    [JsonPropertyName("description")]
    public string Description { get; set; }
    [JsonPropertyName("status")]
    public ClickUpTaskStatus Status { get; set; }
    [JsonPropertyName("date_created")]
    public DateTime? DateCreated { get; set; }
    [JsonPropertyName("date_updated")]
    public DateTime? DateUpdated { get; set; }
    [JsonPropertyName("date_closed")]
    public DateTime? DateClosed { get; set; }
    [JsonPropertyName("date_done")]
    public DateTime? DateDone { get; set; }
    [JsonPropertyName("creator")]
    public ClickUpTeamUser Creator { get; set; }
    [JsonPropertyName("assignees")]
    public List<ClickUpTeamUser> Assignees { get; set; }
    [JsonPropertyName("tags")]
    public List<ClickUpTaskTag> Tags { get; set; }
    [JsonPropertyName("parent")]
    public string Parent { get; set; }
    [JsonPropertyName("due_date")]
    public DateTime? DueDate { get; set; }
    [JsonPropertyName("start_date")]
    public DateTime? StartDate { get; set; }
    /// <summary>
    /// Milliseconds; null when no time was ever tracked on the task.
    /// </summary>
    [JsonPropertyName("time_estimate")]
    public long? TimeEstimate { get; set; }
    [JsonPropertyName("time_spent")]
    public long? TimeSpent { get; set; }
    [JsonPropertyName("custom_fields")]
    public List<ClickUpTaskCustomField> CustomFields { get; set; }
    [JsonPropertyName("list")]
    public ClickUpTaskList List { get; set; }
    [JsonPropertyName("folder")]
    public ClickUpTaskList Folder { get; set; }
    [JsonPropertyName("space")]
    public ClickUpTaskSpace Space { get; set; }
    [JsonPropertyName("sharing")]
    public ClickUpTaskSharing Sharing { get; set; }
    [JsonPropertyName("url")]
    public Uri Url { get; set; }
    [JsonPropertyName("team_id")]
    public string TeamId { get; set; }
}

public class ClickUpTaskStatus
{
    /// <summary>
    /// The status name, e.g. "in progress"; Type tells open, custom or closed.
    /// </summary>
    [JsonPropertyName("status")]
    public string Status { get; set; }
    [JsonPropertyName("color")]
    public string Color { get; set; }
    [JsonPropertyName("type")]
    public string Type { get; set; }
}

/// <summary>
/// The list or folder that holds the task: the reply gives both as an id and a name.
/// </summary>
public class ClickUpTaskList
{
    [JsonPropertyName("id")]
    public string Id { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; }
}

public class ClickUpTaskCustomField
{
    [JsonPropertyName("id")]
    public string Id { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; }
    [JsonPropertyName("type")]
    public string Type { get; set; }
    [JsonPropertyName("type_config")]
    public ClickUpTaskTypeConfig TypeConfig { get; set; }
    /// <summary>
    /// Its shape depends on Type (a date is a string of Unix milliseconds), so it is kept as JSON
    /// and converted only into the property that asks for it; absent when the field is empty.
    /// </summary>
    [JsonPropertyName("value")]
    public JsonElement? Value { get; set; }
}
