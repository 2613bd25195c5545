/*
 * Binds requested property paths from the query string and merges them into one list.
 */
using Microsoft.AspNetCore.Mvc;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Parameters
{
    public class DisplayPropertiesParameters
    {
        [FromQuery(Name = "include_property")]
        public IEnumerable<string> Properties { get; set; }

        [FromQuery(Name = "p")]
        public string CompoundProperties { get; set; }

        public IEnumerable<string> Collect()
        {
            var result = new List<string>();
            if (Properties != null)
            {
                result.AddRange(Properties);
            }

            if (!string.IsNullOrWhiteSpace(CompoundProperties))
            {
                // Example: include_property=name with p=address.city,,id yields name, address.city
                // and id. Entries are not trimmed, so " id" keeps its space.
                var splitProperties = CompoundProperties.Split(',', StringSplitOptions.RemoveEmptyEntries);
                result.AddRange(splitProperties);
            }

            // Whitespace-only entries are dropped here, and the result is a deferred query over
            // the list.
            return result.Where(e => !string.IsNullOrWhiteSpace(e));
        }
    }
}
