namespace Lantedor.Mobile.Application.Pages.Views
{
    using Lantedor.Mobile.UI.Core.Components;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Export diagnostics data page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosticExportPage : ExtendedContentPage
    {
        /// <summary>
        /// Diagnostics page construction
        /// </summary>
        public DiagnosticExportPage()
        {
            // Builds the compiled XAML tree, including the format converter resource the subtitle
            // binding needs; must run before touching any element.
            this.InitializeComponent();
        }
    }
}
