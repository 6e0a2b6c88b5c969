/*
 * Shared System.Text.Json settings and the two converters they register. Serializing or
 * deserializing with Options routes DateTime values through the millisecond/RFC 1123 converter. It
 * routes ClickUpTimeEntryTaskOrString through a converter that accepts either a plain string or a
 * task object.
 */
using System.Buffers;
using System.Buffers.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Responses;

namespace Ralvovan.ClickUp.Helpers;

public static class ClickUpJsonOptions
{
    /// <summary>
    /// A single static instance is reused by every caller. The relaxed encoder writes quotes,
    /// HTML-sensitive and non-ASCII characters unescaped.
    /// </summary>
    public static JsonSerializerOptions Options { get; } = new()
    {
        Converters =
        {
            new DateTimeConverterForCustomStandardFormatR(),
            ClickUpTimeEntryTaskConverter.Singleton,
        },
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };
}

public class DateTimeConverterForCustomStandardFormatR : JsonConverter<DateTime>
{
    /// <summary>
    /// Expects a JSON string of milliseconds since the Unix epoch, for example "1500" gives epoch
    /// plus 1.5 seconds. A non-numeric string makes Convert.ToInt64 throw.
    /// </summary>
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => DateTime.UnixEpoch.AddMilliseconds(Convert.ToInt64(reader.GetString()));

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // The 'R' (RFC 1123) format always yields 29 bytes, so the buffer fits exactly and is
        // written whole.
        Span<byte> utf8Date = stackalloc byte[29];
        Utf8Formatter.TryFormat(value, utf8Date, out _, new StandardFormat('R'));
        writer.WriteStringValue(utf8Date);
    }
}

public class ClickUpTimeEntryTaskConverter : JsonConverter<ClickUpTimeEntryTaskOrString>
{
    public override bool CanConvert(Type typeToConvert) => typeToConvert == typeof(ClickUpTimeEntryTaskOrString);

    /// <summary>
    /// A string token fills String and an object token fills TaskClass using the same options. Any
    /// other token, including null, throws.
    /// </summary>
    public override ClickUpTimeEntryTaskOrString Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)

    {
        switch (reader.TokenType)
        {
            case JsonTokenType.String:
                return new ClickUpTimeEntryTaskOrString { String = reader.GetString() };
            case JsonTokenType.StartObject:
                return new ClickUpTimeEntryTaskOrString { TaskClass = JsonSerializer.Deserialize<ClickUpTimeEntryTask>(ref reader, options) };
        }
        throw new Exception("Cannot unmarshal type ClickUpTimeEntryTaskOrString");
    }

    public override void Write(Utf8JsonWriter writer, ClickUpTimeEntryTaskOrString value, JsonSerializerOptions options)
    {
        // String takes precedence if both members are set. If neither is set, the converter throws
        // rather than writing null.
        if (value.String != null)
        {
            JsonSerializer.Serialize(writer, value.String, options);
            return;
        }
        if (value.TaskClass != null)
        {
            JsonSerializer.Serialize(writer, value.TaskClass, options);
            return;
        }
        throw new Exception("Cannot marshal type ClickUpTimeEntryTaskOrString");
    }

    public static readonly ClickUpTimeEntryTaskConverter Singleton = new ClickUpTimeEntryTaskConverter();
}
