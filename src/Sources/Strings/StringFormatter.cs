/*
 * Trims string values for JSON at the start, the end, or both, according to StringFormat.
 */
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Strings
{
    internal class StringFormatter : IDisplayValueFormatter<string>
    {
        private readonly StringFormat _format;

        internal StringFormatter(StringFormat format)
        {
            _format = format;
        }

        object IDisplayValueFormatter<string>.Prepare(string value)
        {
            // Null and empty strings come back unchanged, without consulting the format.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            
            switch (_format)
            {
                case StringFormat.Trimmed:
                    return value.Trim();
                
                case StringFormat.TrimmedStart:
                    return value.TrimStart();
                
                case StringFormat.TrimmedEnd:
                    return value.TrimEnd();
            }

            // An unmatched format returns the string untrimmed. For example, "  a  " becomes "a"
            // with Trimmed and "  a" with TrimmedEnd.
            return value;
        }
    }
}
