/*
 * Deserializes the "teams" array of a JSON response into a list of teams, using the shared
 * ClickUpJsonOptions settings.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;

namespace Ralvovan.ClickUp.Responses
{
    internal class TeamResponse
    {
        [JsonPropertyName("teams")]
        public List<ClickUpTeam> Teams { get; set; }

        public static TeamResponse FromJson(string json) => System.Text.Json.JsonSerializer.Deserialize<TeamResponse>(json, ClickUpJsonOptions.Options);
    }
}
