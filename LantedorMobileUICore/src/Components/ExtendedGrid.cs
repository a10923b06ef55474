/*
 * Subclasses Grid with an empty constructor and adds no members.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedGrid : Grid
    {
        public ExtendedGrid ()
        {
        }
    }
}
