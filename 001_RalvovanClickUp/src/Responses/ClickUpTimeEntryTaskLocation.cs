/*
 * Maps where a time entry's task sits: the ids and names of its list, folder and space, each a
 * string bound to a snake_case JSON key.
 */
using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTimeEntryTaskLocation
    {
        [JsonPropertyName("list_id")]
        public string ListId { get; set; }
        [JsonPropertyName("folder_id")]
        public string FolderId { get; set; }
        [JsonPropertyName("space_id")]
        public string SpaceId { get; set; }
        [JsonPropertyName("list_name")]
        public string ListName { get; set; }
        [JsonPropertyName("folder_name")]
        public string FolderName { get; set; }
        [JsonPropertyName("space_name")]
        public string SpaceName { get; set; }
        public ClickUpTimeEntryTaskLocation() {}
    }
}
