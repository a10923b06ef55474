/*
 * A page whose layout and controls come from its paired XAML markup, with construction as its only
 * code-side behavior.
 */
namespace Lantedor.Mobile.Windows.Controls.Services.Views
{
    using Lantedor.Mobile.UI.Core.Behaviors;
    using Lantedor.Mobile.UI.Core.Components;
    using Lantedor.Mobile.UI.Core.Effects;
    using Lantedor.Mobile.UI.Core.Converters;
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.Windows.Controls.Behaviors;
    using Lantedor.Mobile.Windows.Controls.Controls;
    using Lantedor.Mobile.Windows.Controls.DataTemplates;
    using Lantedor.Mobile.Windows.Controls.Services.ViewModels;
    using Lantedor.Resources;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ElementSelectionPage : ExtendedContentPage
    {
        public ElementSelectionPage()
        {
            // Builds the controls declared in the XAML half of this partial class; any code that
            // touches named XAML elements must run after this call.
            InitializeComponent();
        }
    }
}
