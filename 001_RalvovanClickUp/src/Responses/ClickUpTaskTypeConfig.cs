/*
 * Declares no properties, so this type carries no data from JSON.
 */
using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Responses
{
    public class ClickUpTaskTypeConfig
    {
        public ClickUpTaskTypeConfig() {}
    }
}
