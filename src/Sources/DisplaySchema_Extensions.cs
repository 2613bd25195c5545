/*
 * Adds Add overloads that turn a format enum into the matching formatter, or nest a schema of the
 * same type, and then delegate to the instance Add methods of DisplaySchema. Each pair has a short
 * form that defaults visibility to OnDemand. C# prefers applicable instance methods, so these
 * overloads are chosen only when the format or schema argument fits no instance overload.
 */
using System.Linq.Expressions;
using Cyvatra.Libraries.CSharp.DisplaySchema.Enums;
using Cyvatra.Libraries.CSharp.DisplaySchema.DateTimes;
using Cyvatra.Libraries.CSharp.DisplaySchema.Strings;

namespace Cyvatra.Libraries.CSharp.DisplaySchema
{
    public static class DisplaySchema_Extensions
    {
        public static void Add<T>(this DisplaySchema<T> bindings, string key, DisplaySchema<T> nestedBindings)
        {
            bindings.Add(key, Visibility.OnDemand, nestedBindings);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Visibility visibility, DisplaySchema<T> nestedBindings)
        {
            // The identity expression makes the child schema render the same source object under
            // key, so its properties are requested as "key.name".
            bindings.Add(key, e => e, visibility, nestedBindings);
        }

        public static void Add<T, TNested>(this DisplaySchema<T> bindings, string key, Expression<Func<T, TNested>> expression, EnumFormat format)
            where TNested : Enum
        {
            bindings.Add(key, expression, format, Visibility.OnDemand);
        }

        public static void Add<T, TNested>(this DisplaySchema<T> bindings, string key, Expression<Func<T, TNested>> expression, EnumFormat format, Visibility visibility)
            where TNested : Enum
        {
            // The Enum constraint limits this to enum-typed expressions. The formatter supports
            // Value, Name, Description and EnumMember.
            var formatter = new EnumFormatter<TNested>(format);
            bindings.Add(key, expression, formatter, visibility);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Expression<Func<T, DateTime?>> expression, DateTimeFormat format)
        {
            bindings.Add(key, expression, format, Visibility.OnDemand);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Expression<Func<T, DateTime?>> expression, DateTimeFormat format, Visibility visibility)
        {
            // The expression yields DateTime?, so an absent value becomes a null token in the
            // binding before the formatter runs.
            var formatter = new DateTimeFormatter(format);
            bindings.Add(key, expression, formatter, visibility);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Expression<Func<T, DateTimeOffset?>> expression, DateTimeFormat format)
        {
            bindings.Add(key, expression, format, Visibility.OnDemand);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Expression<Func<T, DateTimeOffset?>> expression, DateTimeFormat format, Visibility visibility)
        {
            // DateTimeOffset? needs its own formatter type because the formatter interface is
            // generic over the exact value type.
            var formatter = new DateTimeOffsetFormatter(format);
            bindings.Add(key, expression, formatter, visibility);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Expression<Func<T, string>> expression, StringFormat format)
        {
            bindings.Add(key, expression, format, Visibility.OnDemand);
        }

        public static void Add<T>(this DisplaySchema<T> bindings, string key, Expression<Func<T, string>> expression, StringFormat format, Visibility visibility)
        {
            // String values go through StringFormatter, which trims according to the chosen
            // StringFormat.
            var formatter = new StringFormatter(format);
            bindings.Add(key, expression, formatter, visibility);
        }
    }
}
