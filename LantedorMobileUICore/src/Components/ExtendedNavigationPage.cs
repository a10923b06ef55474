/*
 * Navigation page subclass whose two constructors pass straight to the base, one of them with a
 * root page.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedNavigationPage : NavigationPage
    {
        public ExtendedNavigationPage() : base()
        {
        }
        
        public ExtendedNavigationPage(Page root) : base(root)
        {
        }
    }
}
