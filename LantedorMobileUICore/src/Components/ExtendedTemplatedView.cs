/*
 * Subclasses TemplatedView with an empty constructor and adds no members.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedTemplatedView : TemplatedView
    {
        public ExtendedTemplatedView()
        {
        }
    }
}
