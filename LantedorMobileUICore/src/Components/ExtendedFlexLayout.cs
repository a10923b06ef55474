/*
 * Subclasses FlexLayout with an empty constructor and adds no members.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedFlexLayout : FlexLayout
    {
        public ExtendedFlexLayout()
        {
        }
    }
}
