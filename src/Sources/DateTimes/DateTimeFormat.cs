/*
 * Lists the output formats the date formatters accept; only Timestamp exists.
 */
namespace Cyvatra.Libraries.CSharp.DisplaySchema.DateTimes
{
    public enum DateTimeFormat
    {
        Timestamp,
    }
}
