/*
 * Attribute that tags a property with a custom field name string.
 */
namespace Ralvovan.ClickUp.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class ClickUpCustomFieldName(string name) : Attribute
{
    public string Name { get; set; } = name;
}
