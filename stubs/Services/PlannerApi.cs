// Stand-in for the Planner internal API (https://api-internal.planner.example/api/), part of the
// stand-in host (see Program.cs). It answers the web app's two exports in ClickUp's own JSON,
// from the data file, through the ClickUp API stand-in's filtering. A token of the sign-in
// stand-in, not expired, must come as the bearer; a bad range is refused in Italian.
using System.Globalization;
using Microsoft.Extensions.Primitives;

namespace Ralvovan.Stubs.Services;

public static class PlannerApi
{
    public static void Map(WebApplication app, ClickUpData data)
    {
        var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
        {
            var authorization = context.HttpContext.Request.Headers.Authorization.ToString();
            return authorization.StartsWith("Bearer ") && SignInService.ReadToken(authorization["Bearer ".Length..]) != null
                ? await next(context)
                : Results.Json(new { message = "Accesso non autorizzato" }, statusCode: 401);
        });

        // Tasks updated within the range, closed ones included.
        api.MapGet("/tasks/team", (string startDate, string endDate) => Range(startDate, endDate, (start, end) =>
            Results.Json(new { tasks = data.FilterTasks(data.Tasks, Query(("date_updated_gt", start - 1), ("date_updated_lt", end), ("include_closed", "true"))) })));

        // Time entries that start within the range.
        api.MapGet("/timeEntries/team", (string startDate, string endDate) => Range(startDate, endDate, (start, end) =>
            Results.Json(new { data = data.FilterTimeEntries(Query(("start_date", start), ("end_date", end - 1))) })));
    }

    /// <summary>
    /// Reads the two yyyy-MM-dd dates as the Unix milliseconds of the start day's first moment and
    /// of the day after the end day, or refuses the request with a message.
    /// </summary>
    private static IResult Range(string startDate, string endDate, Func<long, long, IResult> answer)
    {
        if (!DateOnly.TryParseExact(startDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var start)
            || !DateOnly.TryParseExact(endDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var end))
            return Results.Json(new { message = "Indica la data di inizio e la data di fine (aaaa-mm-gg)" }, statusCode: 400);
        if (end < start)
            return Results.Json(new { message = "La data di fine precede la data di inizio" }, statusCode: 400);

        return answer(new DateTimeOffset(start.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero).ToUnixTimeMilliseconds(),
            new DateTimeOffset(end.AddDays(1).ToDateTime(TimeOnly.MinValue), TimeSpan.Zero).ToUnixTimeMilliseconds());
    }

    private static QueryCollection Query(params (string Key, object Value)[] pairs)
        => new(pairs.ToDictionary(x => x.Key, x => new StringValues(x.Value.ToString())));
}
