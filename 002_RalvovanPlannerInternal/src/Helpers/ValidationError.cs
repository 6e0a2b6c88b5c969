/*
 * An Error that names the field its message is about.
 */
namespace Ralvovan.Planner.Internal.Helpers;

public record ValidationError(string Field, string Message) : Error(Field, Message);
