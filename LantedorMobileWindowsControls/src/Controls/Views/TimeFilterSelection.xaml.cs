/*
 * Xamarin.Forms view whose only behavior is loading its XAML-declared layout when constructed.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls.Views
{
    public partial class TimeFilterSelection : ExtendedContentView
    {
        public TimeFilterSelection ()
        {
			// Named XAML elements stay unset until this generated call runs.
			InitializeComponent ();
        }
    }
}
