/*
 * Checks how ClickUpJsonOptions reads and writes dates, and how it reads and writes
 * ClickUpTimeEntryTaskOrString.
 */
using System.Text.Json;
using Ralvovan.ClickUp.Helpers;
using Ralvovan.ClickUp.Responses;

namespace Ralvovan.ClickUp.Tests;

public class ClickUpJsonOptionsTests
{
    [Fact]
    public void Dates_ReadFromMillisecondStringsAndWriteAsRfc1123()
    {
        // 1000 ms after the Unix epoch is one second past it. The value must be a JSON string.
        Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1), JsonSerializer.Deserialize<DateTime>("\"1000\"", ClickUpJsonOptions.Options));
        Assert.Equal("\"Thu, 01 Jan 1970 00:00:01 GMT\"", JsonSerializer.Serialize(new DateTime(1970, 1, 1, 0, 0, 1), ClickUpJsonOptions.Options));
        // A bare number token is refused.
        Assert.ThrowsAny<Exception>(() => JsonSerializer.Deserialize<DateTime>("1000", ClickUpJsonOptions.Options));
    }

    [Fact]
    public void TaskOrString_ReadsTextOrObjectAndRefusesOtherTokens()
    {
        Assert.Equal("Riunione", JsonSerializer.Deserialize<ClickUpTimeEntryTaskOrString>("\"Riunione\"", ClickUpJsonOptions.Options).String);
        var task = JsonSerializer.Deserialize<ClickUpTimeEntryTaskOrString>("""{"id":"t1","name":"Menu"}""", ClickUpJsonOptions.Options);
        Assert.Equal("Menu", task.TaskClass.Name);
        Assert.Null(task.String);
        // A number is neither a string nor an object, so it is refused.
        Assert.ThrowsAny<Exception>(() => JsonSerializer.Deserialize<ClickUpTimeEntryTaskOrString>("42", ClickUpJsonOptions.Options));
        // The implicit conversion from string serializes back to plain text.
        Assert.Equal("\"Riunione\"", JsonSerializer.Serialize((ClickUpTimeEntryTaskOrString)"Riunione", ClickUpJsonOptions.Options));
    }
}
