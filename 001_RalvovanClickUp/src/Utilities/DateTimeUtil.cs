namespace Ralvovan.ClickUp.Utilities;

public static class DateTimeUtil
{
    /// <summary>
    /// The inverse of the reply date rule in ClickUpJsonOptions: the date is counted from the Unix
    /// epoch as it stands, whatever its Kind, so a date read from a reply goes back unchanged.
    /// </summary>
    public static long ToUnixTimeMilliseconds(DateTime value) => (long)(value - DateTime.UnixEpoch).TotalMilliseconds;
}
