/*
 * Applies a light or dark resource set to the application resources from a persisted dark-mode
 * flag, and lets callers tint the navigation bar on top of it. Init and later settings updates go
 * through ReevaluateIsDarkMode to GoDark or GoLight, which set CurrentTheme, copy the theme
 * entries into Application.Current.Resources and raise ThemeChanged. The static colour fields are
 * shared by every instance: each theme change refreshes the remembered default and reapplies any
 * active override. Init must be called explicitly, since the constructor only subscribes to
 * settings updates.
 */
using System;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Themes;
using Prism.Events;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    public class ThemeService : IThemeService, IDisposable
    {
        private const string NavigationBackgroundColor = "NavigationBackgroundColor";
        private const string NavigationForegroundColor = "NavigationForegroundColor";
        /// <summary>
        /// Caller-chosen navigation background; null means no override is active, which
        /// ResetMainColor and OverrideResources test.
        /// </summary>
        private static Color? s_overridenBackgroundColor;
        /// <summary>
        /// Navigation background taken from the last applied theme, restored by ResetMainColor.
        /// </summary>
        private static Color s_defaultBackgroundColor = Color.Default;
        public static readonly WeakEventSource s_eventThemeChanged = new WeakEventSource();

        private readonly IPersistentSettingsService _persistentSettingsService;

        public static Theme CurrentTheme { get; set; }

        public static event EventHandler ThemeChanged
        {
            add => s_eventThemeChanged.Subscribe(value);
            remove => s_eventThemeChanged.Unsubscribe(value);
        }

        public ThemeService(IPersistentSettingsService persistentSettingsService)
        {
            _persistentSettingsService = persistentSettingsService;
            // The handler keeps this instance referenced by the settings service until Dispose
            // removes it.
            _persistentSettingsService.SettingsUpdated += OnSettingsUpdated;
        }

        public void Dispose()
        {
            _persistentSettingsService.SettingsUpdated -= OnSettingsUpdated;
        }

        public void Init()
        {
            ReevaluateIsDarkMode();
        }

        /// <summary>
        /// Returns Color.Black when the stored value is null or not a Color.
        /// </summary>
        public static Color GetColor(string name)
        {
            object resource = Application.Current.Resources[name];
            if (resource != null && resource is Color)
            {
                return ((Color)resource);
            }
            else
            {
                return Color.Black;
            }
        }

        public static void OverrideMainColor(Color color)
        {
            s_overridenBackgroundColor = color;
            Application.Current.Resources[NavigationBackgroundColor] = s_overridenBackgroundColor;
            // Foreground is picked for contrast: black on a light background, white on a dark one.
            Application.Current.Resources[NavigationForegroundColor] = IsColorLight(color) ? Color.Black : Color.White;
        }

        /// <summary>
        /// Without force, a call with no active override does nothing; force rewrites both
        /// navigation resources from the remembered default anyway.
        /// </summary>
        public static void ResetMainColor(bool force = false)
        {
            if (!force && s_overridenBackgroundColor == null)
            {
                return;
            }

            s_overridenBackgroundColor = null;
            Application.Current.Resources[NavigationBackgroundColor] = s_defaultBackgroundColor;
            Application.Current.Resources[NavigationForegroundColor] = IsColorLight(s_defaultBackgroundColor) ? Color.Black : Color.White;
        }

        /// <summary>
        /// Estimates perceived brightness: R, G and B (0 to 1) are scaled to 0 to 255 and combined
        /// as a weighted root of squares whose weights sum to 1, truncated to int. White gives 255
        /// and is light; pure blue (0,0,1) gives about 66, and anything at or under 130 counts as
        /// dark.
        /// </summary>
        public static bool IsColorLight(Color c)
        {
            var r = c.R * 255;
            var g = c.G * 255;
            var b = c.B * 255;
            int hsp = (int)Math.Sqrt(r * r * 0.241 + g * g * 0.691 + b * b * 0.068);
            return hsp > 130;
        }

        private void GoDark()
        {
            // CurrentTheme is set before resources are copied and the event raised, so
            // ThemeChanged handlers read the new value.
            CurrentTheme = Theme.Dark;
            OverrideResources(new ThemeDark());
            OnThemeChanged();
        }

        private void GoLight()
        {
            CurrentTheme = Theme.Light;
            OverrideResources(new ThemeLight());
            OnThemeChanged();
        }

        private static void OverrideResources(ResourceDictionary resourceDictionary)
        {
            if (resourceDictionary == null)
            {
                return;
            }

            var resources = Application.Current.Resources;
            foreach (var key in resourceDictionary.Keys)
            {
                resources[key] = resourceDictionary[key];
            }

            // The copied theme entries may have replaced the navigation colour, so the theme's
            // colour is stored as the default and an active override is queued on the main thread
            // to be put back.
            if (s_overridenBackgroundColor != null)
            {
                s_defaultBackgroundColor = GetColor(NavigationBackgroundColor);
                Device.BeginInvokeOnMainThread(() => { OverrideMainColor(s_overridenBackgroundColor.Value); });
            }
            else
            {
                // The theme's navigation colour is remembered as the default that ResetMainColor
                // restores.
                s_defaultBackgroundColor = GetColor(NavigationBackgroundColor);
            }
        }

        private void ReevaluateIsDarkMode()
        {
            if (_persistentSettingsService.IsDarkMode)
                GoDark();
            else
                GoLight();
        }

        private static void OnThemeChanged()
        {
            try
            {
                // Handler failures surfacing as AggregateException are traced rather than
                // rethrown.
                s_eventThemeChanged.RaiseSafe(null);
            }
            catch (AggregateException ex)
            {
                Application.Current.Trace("Error occured while changing theme.", ex);
            }
        }

        private void OnSettingsUpdated(object sender, SettingsUpdatedEventArgs e)
        {
            // Only this one settings key triggers re-reading the dark-mode flag; re-applying an
            // unchanged theme still copies resources and raises ThemeChanged.
            if (e.Update.Key == "02249E0E-1F42-4859-AAA1-DE476025B059")
            {
                ReevaluateIsDarkMode();
            }
        }
    }
}
