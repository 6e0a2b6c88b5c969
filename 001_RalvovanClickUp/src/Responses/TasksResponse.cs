using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;

namespace Ralvovan.ClickUp.Responses;

/// <summary>
/// The reply of the task list requests, {"tasks":[...]}. Generic so a caller's task type, with its
/// custom-field properties, is read directly.
/// </summary>
public class TasksResponse<TTask> where TTask : ClickUpTask
{
    [JsonPropertyName("tasks")]
    public List<TTask> Tasks { get; set; }

    /// <summary>
    /// Fills the custom-field properties of every task as well, which plain deserialization does
    /// not do.
    /// </summary>
    public static TasksResponse<TTask> FromJson(string json)
    {
        var response = System.Text.Json.JsonSerializer.Deserialize<TasksResponse<TTask>>(json, ClickUpJsonOptions.Options);
        response?.Tasks?.ForEach(ClickUpCustomFields.Fill);
        return response;
    }
}
