/*
 * Attribute that tags a property with a custom field id string.
 */
namespace Ralvovan.ClickUp.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class ClickUpCustomFieldId(string id) : Attribute
{
    public string Id { get; set; } = id;
}
