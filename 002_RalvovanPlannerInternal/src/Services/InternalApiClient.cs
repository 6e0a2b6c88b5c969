using System.Net.Http;
using Ralvovan.ClickUp.Responses;
using Ralvovan.Planner.Internal.Contracts.Tasks.GetTeamTasks;
using Ralvovan.Planner.Internal.Helpers;
using Ralvovan.Planner.Internal.Helpers.Extensions;

namespace Ralvovan.Planner.Internal.Services;

/// <summary>
/// Calls the Planner internal API through the named client, whose handler adds the user's token.
/// The API answers in ClickUp's own JSON, so the ClickUp library's replies read it.
/// </summary>
public class InternalApiClient(HttpClient httpClient)
{
    public async Task<Result<List<TeamTask>>> GetTeamTasks(GetTeamTasksRequest request)
    {
        using var response = await httpClient.GetAsync($"tasks/team?{Query(request)}");
        return await response.ToResultAsync(json => TasksResponse<TeamTask>.FromJson(json)?.Tasks);
    }

    public async Task<Result<List<ClickUpTimeEntry>>> GetTeamTimeEntries(GetTeamTasksRequest request)
    {
        using var response = await httpClient.GetAsync($"timeEntries/team?{Query(request)}");
        return await response.ToResultAsync(json => TimeEntriesResponse.FromJson(json)?.TimeEntries);
    }

    private static string Query(GetTeamTasksRequest request) => $"startDate={request.StartDate:yyyy-MM-dd}&endDate={request.EndDate:yyyy-MM-dd}";
}
