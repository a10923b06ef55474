/*
 * Subclasses Label with an empty constructor and adds no members.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedLabel :Label
    {
        public ExtendedLabel()
        {
        }
    }
}
