/*
 * Maps a task tag from JSON: its name, the tag_fg and tag_bg values as strings, and the creator as
 * a long.
 */
using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTaskTag
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("tag_fg")]
        public string TagFg { get; set; }
        [JsonPropertyName("tag_bg")]
        public string TagBg { get; set; }
        [JsonPropertyName("creator")]
        public long Creator { get; set; }
        public ClickUpTaskTag() {}
    }
}
