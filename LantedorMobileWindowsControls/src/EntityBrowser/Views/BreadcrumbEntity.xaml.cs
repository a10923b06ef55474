/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from its paired XAML markup.
 */
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    public partial class BreadcrumbEntity : ExtendedContentView
    {
        public BreadcrumbEntity()
        {
            // Builds the XAML-declared elements; code touching them must run after this call.
            InitializeComponent();
        }
    }
}
