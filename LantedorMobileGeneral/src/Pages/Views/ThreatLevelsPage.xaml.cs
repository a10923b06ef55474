/*
 * Code-behind for a XAML page; construction only loads its markup.
 */
namespace Lantedor.Mobile.General.Pages.Views {
    public partial class ThreatLevelsPage {
        #region Ctor

        /// <summary>
        /// Builds the controls declared in the page's XAML.
        /// </summary>
        public ThreatLevelsPage() => InitializeComponent();

        #endregion
    }
}
