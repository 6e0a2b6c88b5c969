using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;
using Ralvovan.ClickUp.Requests;
using Ralvovan.ClickUp.Responses;

namespace Ralvovan.ClickUp;

/// <summary>
/// Calls the ClickUp API v2. The HttpClient comes from the caller, who sets its base address
/// (https://api.clickup.com/api/v2/, with the closing slash) and the Authorization token, so the
/// client can share a factory-made HttpClient. A non-success reply throws HttpRequestException
/// carrying its status code.
/// </summary>
public class ClickUpClient(HttpClient httpClient)
{
    public async Task<List<ClickUpTeam>> GetTeamsAsync()
        => TeamResponse.FromJson(await this.GetAsync("team", null))?.Teams;

    public async Task<TTask> GetTaskAsync<TTask>(string taskId, ClickUpGetTaskOptions options = null) where TTask : ClickUpTask
    {
        var task = JsonSerializer.Deserialize<TTask>(await this.GetAsync($"task/{taskId}", options?.ToQueryString()), ClickUpJsonOptions.Options);
        ClickUpCustomFields.Fill(task);
        return task;
    }

    public async Task<List<TTask>> GetTasksAsync<TTask>(string listId, ClickUpGetTasksOptions options = null) where TTask : ClickUpTask
        => TasksResponse<TTask>.FromJson(await this.GetAsync($"list/{listId}/task", options?.ToQueryString()))?.Tasks;

    public async Task<List<TTask>> GetTeamTasksAsync<TTask>(string teamId, ClickUpGetTeamTasksOptions options = null) where TTask : ClickUpTask
        => TasksResponse<TTask>.FromJson(await this.GetAsync($"team/{teamId}/task", options?.ToQueryString()))?.Tasks;

    public async Task<List<ClickUpTimeEntry>> GetTimeEntriesAsync(string teamId, ClickUpGetTimeEntriesOptions options = null)
        => TimeEntriesResponse.FromJson(await this.GetAsync($"team/{teamId}/time_entries", options?.ToQueryString()))?.TimeEntries;

    /// <summary>
    /// Null when no timer is running.
    /// </summary>
    public async Task<ClickUpTimeEntry> GetRunningTimeEntryAsync(string teamId, ClickUpGetRunningTimeEntriesOptions options = null)
        => JsonSerializer.Deserialize<RunningTimeEntryResponse>(await this.GetAsync($"team/{teamId}/time_entries/current", options?.ToQueryString()), ClickUpJsonOptions.Options)?.TimeEntry;

    private async Task<string> GetAsync(string path, string query)
    {
        using var response = await httpClient.GetAsync(string.IsNullOrEmpty(query) ? path : $"{path}?{query}");
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException($"ClickUp answered {(int)response.StatusCode} {response.ReasonPhrase} to GET {path}", null, response.StatusCode);

        return await response.Content.ReadAsStringAsync();
    }

    private class RunningTimeEntryResponse
    {
        [JsonPropertyName("data")]
        public ClickUpTimeEntry TimeEntry { get; set; }
    }
}
