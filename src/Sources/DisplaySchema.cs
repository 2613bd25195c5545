/*
 * Holds an ordered list of bindings for T and turns a source object into a JObject whose
 * properties follow that order. Callers register bindings through the Add overloads and then call
 * JsonBuild with optional property paths. A null or empty list selects everything. Otherwise
 * OnDemand bindings appear only when their key, or a dotted path under it, was requested, and
 * Always bindings appear every time.
 */
using System.Collections;
using System.Linq.Expressions;
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;
using Cyvatra.Libraries.CSharp.DisplaySchema.Bindings;
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.DisplaySchema
{
    public class DisplaySchema<T> : IEnumerable<IDisplaySchemaBinding<T>>
    {
        /// <summary>
        /// Insertion order becomes the JSON property order. Keys are not checked for duplicates
        /// when they are added.
        /// </summary>
        private readonly ICollection<IDisplaySchemaBinding<T>> _bindings;

        public DisplaySchema()
        {
            _bindings = new List<IDisplaySchemaBinding<T>>();
        }

        /// <summary>
        /// Copies the binding references into a new list, so later Adds to either schema leave the
        /// other unchanged; the binding objects themselves stay shared.
        /// </summary>
        public DisplaySchema(DisplaySchema<T> source) : this()
        {
            foreach (var binding in source)
            {
                _bindings.Add(binding);
            }
        }

        public void Add<TParent>(DisplaySchema<TParent> parent)
        {
            var nestedType = typeof(T);
            var parentType = typeof(TParent);

            // Accepts only a schema for T itself or a base class of T. The contravariant in T of
            // the binding interface then lets each parent binding be used as a binding for T.
            if (!nestedType.IsSubclassOf(parentType) && nestedType != parentType)
            {
                throw new ArgumentException(nameof(parent));
            }

            foreach (var binding in parent)
            {
                var bindingForT = binding as IDisplaySchemaBinding<T>;
                _bindings.Add(bindingForT);
            }
        }


        /// <summary>
        /// Overloads without a Visibility default to OnDemand. Those without a formatter pass null,
        /// so the raw value is serialized.
        /// </summary>
        public void Add<TNested>(string key, Expression<Func<T, TNested>> expression)
        {
            Add(key, expression, Visibility.OnDemand);
        }

        public void Add<TNested>(string key, Expression<Func<T, TNested>> expression, Visibility visibility)
        {
            Add(key, expression, null, visibility);
        }

        public void Add<TNested>(string key, Expression<Func<T, TNested>> expression, IDisplayValueFormatter<TNested> formatter)
        {
            Add(key, expression, formatter, Visibility.OnDemand);
        }

        public void Add<TNested>(string key, Expression<Func<T, TNested>> expression, IDisplayValueFormatter<TNested> formatter, Visibility visibility)
        {
            var binding = new BasicDisplaySchemaBinding<T, TNested>(key, expression, formatter, visibility);
            _bindings.Add(binding);
        }

        public void Add<TNested>(string key, Expression<Func<T, TNested>> expression, DisplaySchema<TNested> nestedBindings)
        {
            Add(key, expression, Visibility.OnDemand, nestedBindings);
        }

        public void Add<TNested>(string key, Expression<Func<T, TNested>> expression, Visibility visibility, DisplaySchema<TNested> nestedBindings)
        {
            var binding = new CompositeDisplaySchemaBinding<T, TNested>(key, expression, nestedBindings, visibility);
            _bindings.Add(binding);
        }

        public void Add<TNested>(string key, Expression<Func<T, IEnumerable<TNested>>> expression, DisplaySchema<TNested> nestedBindings)
        {
            Add(key, expression, Visibility.OnDemand, nestedBindings);
        }

        public void Add<TNested>(string key, Expression<Func<T, IEnumerable<TNested>>> expression, Visibility visibility, DisplaySchema<TNested> nestedBindings)
        {
            var binding = new EnumerableDisplaySchemaBinding<T, TNested>(key, expression, nestedBindings, visibility);
            _bindings.Add(binding);
        }

        public JToken JsonBuild(T source)
        {
            return JsonBuild(source, null);
        }
        
        public JToken JsonBuild(T source, IEnumerable<string> properties)
        {
            if (properties == null)
            {
                properties = Array.Empty<string>();
            }

            var bindAllProperties = false;
            // An empty path list means bind everything. For example, null or [] give all bindings,
            // while ["name"] gives name plus the Always bindings.
            if (!properties.Any())
            {
                bindAllProperties = true;
            }

            return JsonBuild(source, properties, bindAllProperties);
        }

        internal JToken JsonBuild(T source, IEnumerable<string> properties, bool bindAllProperties)
        {
            // The collected keys hold each requested path plus the first segment of each dotted
            // one, so "address.city" selects the binding keyed "address".
            var collectedProperties = CollectProperties(properties);
            var jResult = new JObject();

            foreach (var binding in _bindings)
            {
                var bindingKey = binding.Key;

                // Always bindings skip this check and are built on every call.
                if (Visibility.OnDemand == binding.Visibility)
                {
                    if (!bindAllProperties)
                    {
                        if (!collectedProperties.Contains(bindingKey))
                        {
                            continue;
                        }
                    }
                }

                // Bindings receive the full, untrimmed paths; composite and enumerable bindings
                // strip their own prefix.
                var jToken = binding.Build(source, properties, bindAllProperties);
                
                // JObject.Add throws when the key already exists, so two bindings sharing a key
                // fail at build time.
                jResult.Add(bindingKey, jToken);
            }

            return jResult;
        }
        
        private HashSet<string> CollectProperties(IEnumerable<string> properties)
        {
            if (properties == null)
            {
                return new HashSet<string>();
            }
            
            var collectedProperties = properties.ToHashSet();
            // Only the first segment is added. For "a.b.c" the set gets "a.b.c" and "a", and the
            // child schema handles "b.c" after trimming.
            var compositePrefixes = properties
                .Where(p => p.Contains("."))
                .Select(p => p.Split("."))
                .Select(s => s.First());
            
            foreach (var compositePrefix in compositePrefixes)
            {
                collectedProperties.Add(compositePrefix);
            }

            return collectedProperties;
        }

        #region IEnumerable

        /// <summary>
        /// Enumeration yields the bindings; the copy constructor and Add&lt;TParent&gt; iterate a
        /// schema this way.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _bindings.GetEnumerator();
        }

        IEnumerator<IDisplaySchemaBinding<T>> IEnumerable<IDisplaySchemaBinding<T>>.GetEnumerator()
        {
            return _bindings.GetEnumerator();
        }

        #endregion
    }
}
