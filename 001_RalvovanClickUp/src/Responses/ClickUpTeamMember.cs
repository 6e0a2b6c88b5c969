/*
 * Wraps a team member's user object, read from the JSON "user" key.
 */
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;
using Ralvovan.ClickUp.ValueTypes;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTeamMember
    {
        [JsonPropertyName("user")]
        public ClickUpTeamUser User { get; set; }
    }
}
