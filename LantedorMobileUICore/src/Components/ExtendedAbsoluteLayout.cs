/*
 * Subclasses AbsoluteLayout without adding any members, so it lays out children exactly as the
 * base does.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedAbsoluteLayout : AbsoluteLayout
    {
    }
}
