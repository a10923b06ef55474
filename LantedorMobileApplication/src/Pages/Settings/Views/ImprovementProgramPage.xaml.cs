namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    using Lantedor.Mobile.Application.Pages.Settings.ViewModels;
    using Lantedor.Mobile.UI.Core.Components;

    /// <summary>
    /// Represents the <see cref="ImprovementProgramPage"/> class.
    /// </summary>
    /// <seealso cref="Lantedor.Mobile.UI.Core.Components.ExtendedContentPage" />
    public partial class ImprovementProgramPage : ExtendedContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImprovementProgramPage"/> class.
        /// </summary>
        public ImprovementProgramPage()
        {
            // Builds the XAML tree; the view model is attached by AutowireViewModel, and the
            // participation switch is disabled whenever IsLantedorImprovementProgramEnforced is
            // true.
            this.InitializeComponent();
        }
    }
}
