/*
 * Code-behind for a Xamarin.Forms page based on ExtendedContentPage; its only code is a
 * constructor that loads the layout from the paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    using Lantedor.Mobile.Core.Extensions;
    using Lantedor.Mobile.Interface;
    using Lantedor.Mobile.UI.Core.Components;
    using Lantedor.Mobile.UI.Core.Extensions;
    using Lantedor.Mobile.Windows.Controls.EntityBrowser.Views;

    public partial class HitRulesFilterPage : ExtendedContentPage
    {
        public HitRulesFilterPage()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            this.InitializeComponent();
        }
    }
}
