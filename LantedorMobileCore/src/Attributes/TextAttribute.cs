using System;

namespace Lantedor.Mobile.Core.Attributes
{
    /// <summary>
    /// TextAttribute
    /// </summary>
    public class TextAttribute : Attribute
    {
        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; }

        /// <summary>
        /// Gets the localize.
        /// </summary>
        /// <value>The localize.</value>
        public bool Localize { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAttribute"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public TextAttribute(string text) : this(text, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAttribute"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="localize">if set to <c>true</c> [localize].</param>
        public TextAttribute(string text, bool localize)
        {
            // When Localize is true, Text is a resource key, for example "STE_LABEL_LOCATION" on
            // Permission.Location; otherwise it is the literal text.
            Text = text;
            Localize = localize;
        }
    }
}
