using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : ExtendedContentView
    {
        /// <summary>
        /// Layout lives in the paired XAML file; this partial class holds only code-behind.
        /// </summary>
        public DatumViewer()
        {
            // Loads the markup; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
