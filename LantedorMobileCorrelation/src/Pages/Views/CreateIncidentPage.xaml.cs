using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.Correlation.Pages.Views
{
    /// <summary>
    ///     The manual page of an incident creation.
    /// </summary>
    public partial class CreateIncidentPage : ExtendedContentPage
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateIncidentPage" /> class.
        /// </summary>
        public CreateIncidentPage()
        {
            // Loads the XAML, where PageContextProxy exposes this page's BindingContext so
            // attachment items can reach RemoveAttachmentCommand.
            InitializeComponent();
        }

        #endregion
    }
}
