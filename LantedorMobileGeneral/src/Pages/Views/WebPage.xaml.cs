using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Pages.Views
{
    /// <summary>
    /// WebPage Xaml cs
    /// </summary>
    public partial class WebPage : ExtendedContentPage
    {
        /// <summary>
        /// WebPage constructor
        /// </summary>
        public WebPage()
        {
            // Loads the XAML. The view model is wired by AutowireViewModel and supplies Title and
            // Url.
            InitializeComponent();
        }
    }
}
