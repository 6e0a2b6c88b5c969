/*
 * Maps a tag on a time entry's task. It uses the same name, tag_fg, tag_bg and creator keys as
 * ClickUpTaskTag, but is a separate type.
 */
using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTimeEntryTaskTag
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("tag_fg")]
        public string TagFg { get; set; }
        [JsonPropertyName("tag_bg")]
        public string TagBg { get; set; }
        [JsonPropertyName("creator")]
        public long Creator { get; set; }
        public ClickUpTimeEntryTaskTag() {}
    }
}
