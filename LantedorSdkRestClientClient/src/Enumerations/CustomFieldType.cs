using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration of all types of custom fields.
    /// </summary>
    public class CustomFieldType
    {
        /// <summary>
        /// The following values represent field that will hold a boolean value.
        /// </summary>
        public const string Boolean = "Boolean";
        /// <summary>
        /// The following values represent field that will hold a date value.
        /// </summary>
        public const string Date = "Date";
        /// <summary>
        /// The following values represent field that will hold a Date Time value.
        /// </summary>
        public const string DateTime = "DateTime";
        /// <summary>
        /// The following values represent field that will hold an decimal value.
        /// </summary>
        public const string Decimal = "Decimal";
        /// <summary>
        /// The following values represent field that will hold a reference to an entity.
        /// </summary>
        public const string Entity = "Entity";
        /// <summary>
        /// The following values represent field that will hold a single image raw data information.
        /// </summary>
        public const string Image = "Image";
        /// <summary>
        /// The following values represent field that will hold a numeric value.
        /// </summary>
        public const string Numeric = "Numeric";
        /// <summary>
        /// The following values represent field that will hold a textual value.
        /// </summary>
        public const string Text = "Text";

        /// <summary>
        /// Lists the eight field kinds in declaration order. Date and DateTime are separate
        /// entries, and Numeric and Decimal are separate entries, so a check against this list
        /// never treats one as the other. The list is shared and mutable.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Boolean", "Date", "DateTime", "Decimal", "Entity", "Image", "Numeric", "Text" };
    }
}
