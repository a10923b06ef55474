/*
 * A single condition on one field, comparing Field with Value by Comparison, with the value held
 * as text.
 */
using Lantedor.Plugins.Correlation.Enums;

namespace Lantedor.Plugins.Correlation.Searching
{
    /// <summary>
    /// A condition on a field of the datums' additional parameters.
    /// </summary>
    public class ExtendedAttributeSearchTerm
    {
        public string Field { get; set; }

        public ExtendedAttributeSearchComparison Comparison { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Sets the three properties as given, with no check on null or empty input.
        /// </summary>
        public static ExtendedAttributeSearchTerm BuildStringComparison(string field, ExtendedAttributeSearchComparison comparison, string value)
        {
            return new ExtendedAttributeSearchTerm { Field = field, Comparison = comparison, Value = value };
        }
    }
}
