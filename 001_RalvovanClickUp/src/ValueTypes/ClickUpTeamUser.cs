using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.ValueTypes;

/// <summary>
/// A workspace user as ClickUp sends it inside team members, task assignees and time entries;
/// the same shape serves all three, so one type reads them.
/// </summary>
public class ClickUpTeamUser
{
    [JsonPropertyName("id")]
    public long Id { get; set; }
    [JsonPropertyName("username")]
    public string Username { get; set; }
    [JsonPropertyName("email")]
    public string Email { get; set; }
    [JsonPropertyName("color")]
    public string Color { get; set; }
    [JsonPropertyName("initials")]
    public string Initials { get; set; }
    [JsonPropertyName("profilePicture")]
    public string ProfilePicture { get; set; }
}
