/*
 * Defines a keyed binding with a visibility that builds one JSON token from a source object.
 */
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions
{
    internal interface IDisplaySchemaBinding<in T>
    {
        string Key { get; }
        Visibility Visibility { get; }

        JToken Build(T source, IEnumerable<string> properties, bool bindAllProperties);
    }
}
