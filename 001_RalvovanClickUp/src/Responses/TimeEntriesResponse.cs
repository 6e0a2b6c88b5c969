/*
 * Deserializes a time-entries response, whose entries sit under the JSON "data" key, into a list
 * using the shared ClickUpJsonOptions settings.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;

namespace Ralvovan.ClickUp.Responses
{
    public class TimeEntriesResponse
    {
        [JsonPropertyName("data")]
        public List<ClickUpTimeEntry> TimeEntries { get; set; }

        public static TimeEntriesResponse FromJson(string json) => System.Text.Json.JsonSerializer.Deserialize<TimeEntriesResponse>(json, ClickUpJsonOptions.Options);
    }
}
