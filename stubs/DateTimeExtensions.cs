// Stand-in for the maker's Cyvatra.Libraries.CSharp.Extensions library, which can't be had:
// only the members that DisplaySchema calls.
using System;

namespace Cyvatra.Libraries.CSharp.Extensions
{
    public static class DateTimeExtensions
    {
        public static long ToTimestamp(this DateTime value)
        {
            return new DateTimeOffset(value).ToUnixTimeSeconds();
        }

        public static long ToTimestamp(this DateTimeOffset value)
        {
            return value.ToUnixTimeSeconds();
        }
    }
}
