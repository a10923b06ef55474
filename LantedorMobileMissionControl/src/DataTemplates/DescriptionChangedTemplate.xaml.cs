/*
 * Code-behind whose constructor loads the paired XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DescriptionChangedTemplate
    {
        public DescriptionChangedTemplate()
        {
            // Builds the elements declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
