using Ralvovan.ClickUp.Attributes;
using Ralvovan.ClickUp.Responses;

namespace Ralvovan.Planner.Internal.Contracts.Tasks.GetTeamTasks;

/// <summary>
/// A task of the team export with the planning dates, which live in custom fields of the team's
/// workspace and are filled by name when the reply is read.
/// </summary>
public class TeamTask : ClickUpTask
{
    [ClickUpCustomFieldName("Data Inizio")]
    public DateTime? RealStartDate { get; set; }

    [ClickUpCustomFieldName("Data Fine")]
    public DateTime? RealEndDate { get; set; }

    [ClickUpCustomFieldName("Data Rilascio")]
    public DateTime? PublishDate { get; set; }
}
