/*
 * Wraps a sequence rendered by a DisplaySchema in an ASP.NET Core JsonResult, binding all
 * properties of each item.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Cyvatra.Libraries.CSharp.DisplaySchema;

namespace System.Collections.Generic
{
    public static class IEnumerableExtensions
    {
        public static JsonResult BuildJsonResult<T>(this IEnumerable<T> enumerable, DisplaySchema<T> scheme)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException(nameof(enumerable));
            }

            // Select is deferred, so each item is built only when the result is enumerated during
            // serialization.
            var enumerableBuild = enumerable.Select(scheme.JsonBuild);
            return new JsonResult(enumerableBuild);
        }
    }
}
