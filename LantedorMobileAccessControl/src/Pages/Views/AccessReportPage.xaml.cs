/*
 * Page class whose constructor only builds the user interface declared in its paired XAML markup.
 */
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.AccessControl.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.AccessControl.Pages.Views
{
    public partial class AccessReportPage : ExtendedContentPage
    {
        public AccessReportPage()
        {
            // Loads the XAML markup; without this call, elements named in it stay null.
            InitializeComponent();
        }
    }
}
