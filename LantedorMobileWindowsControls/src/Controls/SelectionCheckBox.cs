using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    /// <summary>
    /// A check box of a selection list.
    /// </summary>
    public class SelectionCheckBox : CheckBox
    {
    }
}
