using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views {
    /// <summary>
    /// Display the list of <see cref="Models.IncidentType"/>
    /// </summary>
    [XamlFilePath("Pages/IncidentTypeListPage.xaml")]
    public partial class IncidentTypeListPage : Lantedor.Mobile.UI.Core.Components.ExtendedContentPage {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Lantedor.Mobile.UI.Core.Components.ExtendedContentPage ctl;

        public IncidentTypeListPage() {
            InitializeComponent();
        }
    }
}
