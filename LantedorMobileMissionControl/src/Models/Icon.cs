namespace Lantedor.Mobile.MissionControl.Models
{
    using Lantedor.Mobile.Core.Extensions;

    using Xamarin.Forms;

    /// <summary>
    /// Contains an Incident icon.
    /// </summary>
    public class Icon
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Icon"/> class.
        /// </summary>
        /// <param name="content">The icon's content.</param>
        public Icon(byte[] content) => Content = content;

        /// <summary>
        /// Gets the icon content.
        /// </summary>
        public byte[] Content { get; }

        /// <summary>
        /// Converts the icon to an <see cref="ImageSource"/>
        /// </summary>
        /// <returns>The converted icon.</returns>
        public ImageSource ToImageSource() => Content.ToImageSource();
    }
}
