/*
 * Builds a nested JSON object for a single related value. The compiled expression reads that value
 * and a child DisplaySchema renders it. Requested property paths are re-rooted for the child by
 * dropping their first segment, and bindAllProperties passes through unchanged.
 */
using System.Linq.Expressions;
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Bindings
{
    internal class CompositeDisplaySchemaBinding<T, TNested> : IDisplaySchemaBinding<T>
    {
        private readonly string _key;
        private readonly Visibility _visibility;
        private readonly Expression<Func<T, TNested>> _expression;
        private readonly DisplaySchema<TNested> _bindings;
        private Lazy<Func<T, TNested>> _lazyGetter;

        internal CompositeDisplaySchemaBinding(string key, Expression<Func<T, TNested>> expression, DisplaySchema<TNested> bindings, Visibility visibility)
        {
            _key = key;
            _visibility = visibility;
            _expression = expression;
            _bindings = bindings;
            _lazyGetter = new Lazy<Func<T, TNested>>(() => expression.Compile());
        }

        string IDisplaySchemaBinding<T>.Key => _key;

        Visibility IDisplaySchemaBinding<T>.Visibility => _visibility;

        JToken IDisplaySchemaBinding<T>.Build(T source, IEnumerable<string> properties, bool bindAllProperties)
        {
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
	        
            // We must trim the property by removing the composite prefix
            var trimmedProperties = properties
                .Where(p => p.StartsWith(_key))
                .Select(p => p.Split("."))
                .Select(s => s.Skip(1))
                .Select(s => string.Join(".", s));

            // Example with key "address": the paths "address.city" and "id" become just "city". A
            // bare "address" becomes the empty string, which matches no key, so the child then
            // emits only its Always bindings.
            return _bindings.JsonBuild(value, trimmedProperties, bindAllProperties);
        }
    }
}
