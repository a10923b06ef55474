/*
 * Code-behind for a XAML page built on ExtendedContentPage, with markup compiled at build time and
 * no logic of its own.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.Windows.Controls.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullscreenImagePage : ExtendedContentPage
    {
        public FullscreenImagePage()
        {
            // Builds the controls declared in the page's XAML, so any named elements stay null
            // until this call.
            InitializeComponent();
        }
    }
}
