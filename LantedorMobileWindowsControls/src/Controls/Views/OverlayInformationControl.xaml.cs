namespace Lantedor.Mobile.Windows.Controls.Controls.Views
{
    using Lantedor.Mobile.UI.Core.Components;

    public partial class OverlayInformationControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayInformationControl"/> class.
        /// </summary>
        public OverlayInformationControl() : base()
        {
            // Loads the XAML, which wires up the view model and binds the overlay's visibility,
            // list and copy command.
            this.InitializeComponent();
        }

        #endregion
    }
}
