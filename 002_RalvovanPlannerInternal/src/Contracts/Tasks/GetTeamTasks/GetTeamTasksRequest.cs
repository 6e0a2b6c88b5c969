using System.ComponentModel.DataAnnotations;

namespace Ralvovan.Planner.Internal.Contracts.Tasks.GetTeamTasks;

/// <summary>
/// The date range of the team exports. The dates are nullable so an empty field stays empty and
/// Required refuses it, instead of sending 0001-01-01.
/// </summary>
public class GetTeamTasksRequest
{
    [Required(ErrorMessage = "Inserisci la data di inizio")]
    [Display(Name = "Data inizio")]
    public DateTime? StartDate { get; set; }

    [Required(ErrorMessage = "Inserisci la data di fine")]
    [Display(Name = "Data fine")]
    public DateTime? EndDate { get; set; }
}
