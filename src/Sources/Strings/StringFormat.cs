/*
 * Chooses which ends of a string StringFormatter trims.
 */
namespace Cyvatra.Libraries.CSharp.DisplaySchema.Strings
{
    public enum StringFormat
    {
        Trimmed,
        TrimmedStart,
        TrimmedEnd,
    }
}
