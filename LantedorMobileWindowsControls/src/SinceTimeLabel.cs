/*
 * Shows how long ago Time was, using a shared converter set to its "since" style. It re-renders
 * when Time changes and on each GlobalTimer callback registered by the constructor. Timer
 * callbacks move to the UI thread before Text is set; the finalizer, or an ObjectDisposedException
 * during an update, unregisters the callback.
 */
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Timers;
using Lantedor.Resources;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public sealed class SinceTimeLabel : Label
    {
        /// <summary>
        /// The default of UtcNow is read once, when the class initializes, not once per instance.
        /// </summary>
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time),typeof(DateTime), typeof(SinceTimeLabel),
            DateTime.UtcNow, defaultBindingMode: BindingMode.Default, propertyChanged: OnPropertyTimeChanged);

        private static readonly SmartTimeToStringConverter _smartTimeConverter = new SmartTimeToStringConverter { UseSinceFormat = true };

        public DateTime Time
        {
            get => (DateTime)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        public SinceTimeLabel()
        {
            GlobalTimer.Register(OnRefresh, 5);
        }

        private void RefreshImp()
        {
            try
            {
                Text = (string)_smartTimeConverter.Convert(Time, typeof(string), null, ResourcesProvider.CurrentCulture);
            }
            catch (ObjectDisposedException)
            {
                // Once an update hits a disposed object, the label stops refreshing.
                GlobalTimer.Unregister(OnRefresh);
            }
        }

        static void OnPropertyTimeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SinceTimeLabel)?.RefreshImp();
        }

        void OnRefresh()
        {
            Device.BeginInvokeOnMainThread(RefreshImp);
        }

        ~SinceTimeLabel()
        {
            GlobalTimer.Unregister(OnRefresh);
        }
    }
}
