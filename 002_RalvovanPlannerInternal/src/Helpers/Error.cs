namespace Ralvovan.Planner.Internal.Helpers;

/// <summary>
/// A failure the page shows: Code says what kind (an HTTP status, or the field for a
/// ValidationError) and Message is the text for the user.
/// </summary>
public record Error(string Code, string Message);
