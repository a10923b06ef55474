using System;

namespace Lantedor.Attributes
{
    /// <summary>
    ///     Icon attribute for icon enumerator.
    /// <seealso cref="Lantedor.Enums.Icons" />
    /// </summary>
    public class IconSourceAttribute : Attribute
    {
        /// <summary>
        /// Glyph name looked up for an Icons member through GetAttributeValue.
        /// </summary>
        public string Name { get; set; }

        public IconSourceAttribute(string name)
        {
            Name = name;
        }
    }
}
