/*
 * Maps the space reference on a task, carrying only its JSON "id" as a string.
 */
using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTaskSpace
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        public ClickUpTaskSpace() {}
    }
}
