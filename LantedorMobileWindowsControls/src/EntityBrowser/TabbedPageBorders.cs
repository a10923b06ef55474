/*
 * Defines three attached boolean properties on a tabbed page, each defaulting to true, with
 * Android platform-configuration setters. Each setter writes its flag on the configured page, and
 * code reading the flags gets them back through GetValue with the matching property.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    /// <summary>
    /// Android borders of a tabbed page, read by its renderer: the top border of the bottom
    /// navigation view and the page's own top and bottom borders. All show by default.
    /// </summary>
    public static class TabbedPageBorders
    {
        public static readonly BindableProperty BottomNavigationViewTopBorderVisibilityProperty =
            BindableProperty.CreateAttached("BottomNavigationViewTopBorderVisibility", typeof(bool), typeof(TabbedPageBorders), true);

        public static readonly BindableProperty TopBorderVisibilityProperty =
            BindableProperty.CreateAttached("TopBorderVisibility", typeof(bool), typeof(TabbedPageBorders), true);

        public static readonly BindableProperty BottomBorderVisibilityProperty =
            BindableProperty.CreateAttached("BottomBorderVisibility", typeof(bool), typeof(TabbedPageBorders), true);

        /// <summary>
        /// Each setter writes the flag on config.Element and returns the same configuration, so
        /// calls chain, as in
        /// On&lt;Android&gt;().SetTopBorderVisibility(false).SetBottomBorderVisibility(false).
        /// </summary>
        public static IPlatformElementConfiguration<Android, TabbedPage> SetBottomNavigationViewTopBorderVisibility(this IPlatformElementConfiguration<Android, TabbedPage> config, bool value)
        {
            config.Element.SetValue(BottomNavigationViewTopBorderVisibilityProperty, value);
            return config;
        }

        public static IPlatformElementConfiguration<Android, TabbedPage> SetTopBorderVisibility(this IPlatformElementConfiguration<Android, TabbedPage> config, bool value)
        {
            config.Element.SetValue(TopBorderVisibilityProperty, value);
            return config;
        }

        public static IPlatformElementConfiguration<Android, TabbedPage> SetBottomBorderVisibility(this IPlatformElementConfiguration<Android, TabbedPage> config, bool value)
        {
            config.Element.SetValue(BottomBorderVisibilityProperty, value);
            return config;
        }
    }
}
