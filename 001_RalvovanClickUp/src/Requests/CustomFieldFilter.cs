using System.Text.Json.Serialization;

namespace Ralvovan.ClickUp.Requests
{
    public class CustomFieldFilter
    {
        /// <summary>
        /// Parameterless so the type can be built by property setters or deserialized.
        /// </summary>
        public CustomFieldFilter() {}

        public CustomFieldFilter(string fieldId, string @operator, object value)
        {
            FieldId = fieldId;
            Operator = @operator;
            Value = value;
        }

        [JsonPropertyName("field_id")]
        public string FieldId { get; set; }
        /// <summary>
        /// The value for the operator can be:
        /// =, &lt;, &lt;=, &gt;, &gt;=, !=,
        /// IS NULL, IS NOT NULL, IS NULL OR = '',
        /// IS NOT NULL AND != '',
        /// RANGE, ANY, ALL, NONE, NOT_ANY, NOT_ALL
        /// </summary>
        [JsonPropertyName("operator")]
        public string Operator { get; set; }
        /// <summary>
        /// Typed as object so a single value or an array can be sent, as the range subclass does.
        /// </summary>
        [JsonPropertyName("value")]
        public object Value { get; set; }
    }

    /// <summary>
    /// Sends operator RANGE with a two-item array, for example 5 and 10 give [5,10].
    /// </summary>
    public class CustomFieldRangeFilter : CustomFieldFilter
    {
        /// <summary>
        /// The bounds are passed in the order given; nothing checks that minValue is not larger
        /// than maxValue.
        /// </summary>
        public CustomFieldRangeFilter(string fieldId, long minValue, long maxValue) : base(fieldId, "RANGE", new long[] { minValue, maxValue})
        {

        }
    }
}
