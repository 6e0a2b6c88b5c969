using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Ralvovan.ClickUp.Attributes;
using Ralvovan.ClickUp.Responses;

namespace Ralvovan.ClickUp.Helpers;

/// <summary>
/// Copies custom-field values into the task properties marked with ClickUpCustomFieldId or
/// ClickUpCustomFieldName, so a caller's task type reads its fields as plain properties.
/// </summary>
internal static class ClickUpCustomFields
{
    public static void Fill(ClickUpTask task)
    {
        if (task?.CustomFields == null)
            return;

        foreach (var property in task.GetType().GetProperties().Where(x => x.CanWrite))
        {
            var id = property.GetCustomAttribute<ClickUpCustomFieldId>()?.Id;
            var name = property.GetCustomAttribute<ClickUpCustomFieldName>()?.Name;
            if (id == null && name == null)
                continue;

            var field = task.CustomFields.FirstOrDefault(x => (id != null && x.Id == id) || (id == null && x.Name == name));
            // A missing field or an empty value leaves the property as the caller built it.
            var text = field?.Value?.ValueKind switch
            {
                JsonValueKind.String => field.Value.Value.GetString(),
                JsonValueKind.Number => field.Value.Value.GetRawText(),
                JsonValueKind.True => "true",
                JsonValueKind.False => "false",
                _ => null
            };
            if (string.IsNullOrEmpty(text))
                continue;

            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Dates arrive as Unix milliseconds, read by the same rule as the date converter.
            property.SetValue(task, type == typeof(DateTime)
                ? DateTime.UnixEpoch.AddMilliseconds(Convert.ToInt64(text, CultureInfo.InvariantCulture))
                : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
        }
    }
}
