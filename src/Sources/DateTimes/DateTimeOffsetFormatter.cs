/*
 * Formats nullable DateTimeOffset values for JSON, mapping each DateTimeFormat to a conversion.
 */
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;
using Cyvatra.Libraries.CSharp.Extensions;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.DateTimes
{
    internal class DateTimeOffsetFormatter : IDisplayValueFormatter<DateTimeOffset?>
    {
        private readonly DateTimeFormat _format;

        internal DateTimeOffsetFormatter(DateTimeFormat format)
        {
            _format = format;
        }

        object IDisplayValueFormatter<DateTimeOffset?>.Prepare(DateTimeOffset? value)
        {
            // An empty nullable returns null before the format is checked.
            if (!value.HasValue)
            {
                return null;
            }
            
            switch (_format)
            {
                case DateTimeFormat.Timestamp:
                    // The ToTimestamp extension from the shared Extensions namespace performs the
                    // conversion.
                    return value.Value.ToTimestamp();
            }

            // A format value matched by no case, such as an out-of-range cast, throws here.
            throw new NotImplementedException();
        }
    }
}
