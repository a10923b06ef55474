using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    /// <summary>
    /// What the entity browser's options apply to on the platform.
    /// </summary>
    public interface IOptions
    {
        /// <summary>
        /// The tabbed page whose borders the browser sets.
        /// </summary>
        static TabbedPage UnderlyingControl { get; set; }
    }
}
