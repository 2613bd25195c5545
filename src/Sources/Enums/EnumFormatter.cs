/*
 * Renders enum values for JSON in the way chosen by EnumFormat: the raw value, the member name, or
 * the text of its DescriptionAttribute or EnumMemberAttribute. The name and attribute forms first
 * find the enum member by reflection, matching value.ToString() against member names.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Enums
{
    internal class EnumFormatter<T> : IDisplayValueFormatter<T> where T : Enum
    {
        private readonly EnumFormat _format;

        internal EnumFormatter(EnumFormat format)
        {
            _format = format;
        }

        object IDisplayValueFormatter<T>.Prepare(T value)
        {
            if (null == value)
            {
                return default;
            }

            switch (_format)
            {
                case EnumFormat.Value:
                    return GetValueFrom(value);

                case EnumFormat.Name:
                    return GetNameFrom(value);

                case EnumFormat.Description:
                    return GetDescriptionFrom(value);

                case EnumFormat.EnumMember:
                    return GetEnumMemberFrom(value);
            }

            // A format value with no case falls back to the raw value.
            return GetValueFrom(value);
        }

        private object GetValueFrom(T value)
        {
            // The boxed enum is returned unchanged. JToken.FromObject with default settings writes
            // it as its underlying number.
            return value;
        }

        private object GetNameFrom(T value)
        {
            var member = GetMember(value);

            if (null == member)
            {
                return default;
            }

            return member.Name;
        }

        private object GetDescriptionFrom(T value)
        {
            var member = GetMember(value);

            if (null == member)
            {
                return default;
            }

            var attribute = Attribute.GetCustomAttribute(member, typeof(DescriptionAttribute));

            // A missing attribute yields null, which the binding turns into a null token instead
            // of falling back to the name.
            if (attribute == default)
            {
                return default;
            }

            if (attribute is DescriptionAttribute description)
            {
                return description.Description;
            }

            return default;
        }

        private object GetEnumMemberFrom(T value)
        {
            var member = GetMember(value);
            
            if (null == member)
            {
                return default;
            }

            var attribute = Attribute.GetCustomAttribute(member, typeof(EnumMemberAttribute));

            if (attribute == default)
            {
                return default;
            }

            if (attribute is EnumMemberAttribute enumMemberAttribute)
            {
                // EnumMemberAttribute.Value is null when the attribute sets no Value, which also
                // gives a null token.
                return enumMemberAttribute.Value;
            }

            return default;
        }

        private MemberInfo GetMember(T value)
        {
            var type = typeof(T);

            // Only members declared on the enum type itself are kept, which drops those inherited
            // from Enum and object. A combined flags value or an undefined number has a ToString
            // such as "A, B" or "5" that matches no member, so the name and attribute formats
            // return null.
            return type
                .GetMembers()
                .Where(x => x.DeclaringType == type)
                .FirstOrDefault(x => x.Name == value.ToString());
        }
    }
}
