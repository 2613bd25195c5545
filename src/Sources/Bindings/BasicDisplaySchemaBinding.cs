/*
 * Builds a JSON token for one leaf value. The compiled expression reads the value from the source,
 * an optional formatter reshapes it, and Newtonsoft serializes the result. The expression is
 * compiled on the first Build and then reused.
 */
using System.Linq.Expressions;
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Bindings
{
    internal class BasicDisplaySchemaBinding<T, TNested> : IDisplaySchemaBinding<T>
    {
        private readonly string _key;
        private readonly Visibility _visibility;
        private readonly Expression<Func<T, TNested>> _expression;
        private readonly IDisplayValueFormatter<TNested> _formatter;
        private Lazy<Func<T, TNested>> _lazyGetter;

        internal BasicDisplaySchemaBinding(string key, Expression<Func<T, TNested>> expression, IDisplayValueFormatter<TNested> formatter, Visibility visibility)
        {
            _key = key;
            _visibility = visibility;
            _expression = expression;
            _formatter = formatter;
            // Lazy defers Compile until first use, and its default thread-safe mode runs it once
            // even when Build is called concurrently.
            _lazyGetter = new Lazy<Func<T, TNested>>(() => expression.Compile());
        }

        string IDisplaySchemaBinding<T>.Key => _key;

        Visibility IDisplaySchemaBinding<T>.Visibility => _visibility;

        JToken IDisplaySchemaBinding<T>.Build(T source, IEnumerable<string> properties, bool bindAllProperties)
        {
            // A null source or a null read value yields a null token, so the formatter never
            // receives null from here.
            if (null == source)
            {
                return null;
            }
            
            var getter = _lazyGetter.Value;
            var value = getter(source);

            if (null == value)
            {
                return null;
            }

            object forToken = value;
            if (_formatter != null)
            {
                forToken = _formatter.Prepare(value);
            }

            // A formatter may also return null, for example an enum member without a Description
            // attribute, and that likewise gives a null token.
            return null == forToken ? null : JToken.FromObject(forToken);
        }
    }
}
