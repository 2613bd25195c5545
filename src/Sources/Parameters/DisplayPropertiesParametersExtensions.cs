/*
 * Builds JSON from query parameters. Null parameters give a null path list, which binds all
 * properties.
 */
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Parameters
{
    public static class DisplayPropertiesParametersExtensions
    {
        public static JToken JsonBuild<T>(this DisplaySchema<T> bindings, T source, DisplayPropertiesParameters parameters)
        {
            var collectedProperties = parameters?.Collect();
            return bindings.JsonBuild(source, collectedProperties);
        }
    }
}
