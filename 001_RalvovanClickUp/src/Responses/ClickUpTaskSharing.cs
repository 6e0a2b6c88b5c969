/*
 * Maps a task's sharing settings to and from JSON, with each property bound by JsonPropertyName to
 * a snake_case key.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTaskSharing
    {
        [JsonPropertyName("public")]
        public bool Public { get; set; }
        /// <summary>
        /// PublicShareExpiresOn and Token are typed object, so System.Text.Json reads whatever JSON
        /// arrives there as a JsonElement.
        /// </summary>
        [JsonPropertyName("public_share_expires_on")]
        public object PublicShareExpiresOn { get; set; }
        [JsonPropertyName("public_fields")]
        public List<string> PublicFields { get; set; }
        [JsonPropertyName("token")]
        public object Token { get; set; }
        [JsonPropertyName("seo_optimized")]
        public bool SeoOptimized { get; set; }
        public ClickUpTaskSharing() {}
    }
}
