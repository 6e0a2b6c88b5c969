namespace Ralvovan.Commons.CSharp.Utilities;

public static class StringUtil
{
    /// <summary>
    /// Like string.Join, but a null sequence, such as a task without tags, gives an empty text.
    /// </summary>
    public static string Join(string separator, IEnumerable<string> values) => values == null ? string.Empty : string.Join(separator, values);
}
