using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses;

/// <summary>
/// A workspace ("team" in API v2) that the token is authorized for, with its members.
/// </summary>
public class ClickUpTeam
{
    [JsonPropertyName("id")]
    public string Id { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; }
    [JsonPropertyName("color")]
    public string Color { get; set; }
    [JsonPropertyName("members")]
    public List<ClickUpTeamMember> Members { get; set; }
}
