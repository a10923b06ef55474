/*
 * Xamarin.Forms page whose constructor just loads its XAML-defined layout, with no logic of its
 * own.
 */
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Resources;
using Lantedor.Mobile.Windows.Controls.Cells;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class NewWantedPage : ExtendedContentPage
    {   
        public NewWantedPage()
        {
            // Builds the element tree from the page's XAML; named elements are null until this
            // runs.
            InitializeComponent();
         
        }
    }
}
