using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// Evaluates the templates of datum descriptors: each "{Name}" is replaced by the item of that
    /// name; "{itemName.Name}" names the same item when an item name is given.
    /// </summary>
    public static class ExpressionHelper
    {
        private static readonly Regex Placeholder = new Regex(@"\{([^{}]*)\}");

        /// <summary>
        /// False when the expression is null or names an item that is not there.
        /// </summary>
        public static bool TryEvaluate(string expression, IDictionary<string, object> items, string itemName, out string result)
        {
            var evaluated = expression != null;
            result = expression == null ? null : Placeholder.Replace(expression, match =>
            {
                var name = match.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(itemName) && name.StartsWith(itemName + ".", StringComparison.Ordinal))
                {
                    name = name.Substring(itemName.Length + 1);
                }

                if (items != null && items.TryGetValue(name, out var value))
                {
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
                }

                evaluated = false;
                return match.Value;
            });
            return evaluated;
        }
    }
}
