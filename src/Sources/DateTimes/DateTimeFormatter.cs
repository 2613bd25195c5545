/*
 * Formats nullable DateTime values for JSON, mapping each DateTimeFormat to a conversion.
 */
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;
using Cyvatra.Libraries.CSharp.Extensions;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.DateTimes
{
    internal class DateTimeFormatter : IDisplayValueFormatter<DateTime?>
    {
        private readonly DateTimeFormat _format;

        internal DateTimeFormatter(DateTimeFormat format)
        {
            _format = format;
        }

        object IDisplayValueFormatter<DateTime?>.Prepare(DateTime? value)
        {
            // An empty nullable gives null without consulting the format.
            if (!value.HasValue)
            {
                return null;
            }
            
            switch (_format)
            {
                case DateTimeFormat.Timestamp:
                    // The conversion is the ToTimestamp extension from the shared Extensions
                    // namespace.
                    return value.Value.ToTimestamp();
            }

            // Any format value without a case, such as an out-of-range cast, reaches this throw.
            throw new NotImplementedException();
        }
    }
}
