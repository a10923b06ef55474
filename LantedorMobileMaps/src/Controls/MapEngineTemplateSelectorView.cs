using Lantedor.Mobile.Windows.Controls.Extended;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Controls
{
    /// <summary>
    /// Hosts the map control that matches the bound map engine implementation. Whenever
    /// MapEngineImplementation changes, the previous engine view model is destroyed, a native or
    /// Leaflet map control is created as Content, and MapEngine is set to that control's binding
    /// context. MapEngine is rewritten by the view on each such change, so a value set from outside
    /// is replaced.
    /// </summary>
    public class MapEngineTemplateSelectorView : ContentView
    {
        public static readonly BindableProperty MapEngineImplementationProperty =
            BindableProperty.Create(nameof(MapEngineImplementation), typeof(IMapEngineImplementation),
                typeof(MapEngineTemplateSelectorView), default(IMapEngineImplementation),
                BindingMode.OneWay,
                propertyChanged: OnPropertyMapEngineImplementationChanged);

        public static readonly BindableProperty MapEngineProperty =
            BindableProperty.Create(nameof(MapEngine), typeof(MapEngineViewModel),
                typeof(MapEngineTemplateSelectorView), default(MapEngineViewModel), BindingMode.OneWay);

        public IMapEngineImplementation MapEngineImplementation
        {
            get => (IMapEngineImplementation)GetValue(MapEngineImplementationProperty);
            set => SetValue(MapEngineImplementationProperty, value);
        }

        public MapEngineViewModel MapEngine
        {
            get => (MapEngineViewModel)GetValue(MapEngineProperty);
            set => SetValue(MapEngineProperty, value);
        }

        /// <summary>
        /// Static callback required by BindableProperty.Create; it forwards to the instance and
        /// ignores the old and new values, because the instance reads the property again.
        /// </summary>
        private static void OnPropertyMapEngineImplementationChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            (bindable as MapEngineTemplateSelectorView)?.OnMapEngineImplementationChanged();
        }

        private void OnMapEngineImplementationChanged()
        {
            // Runs first so the old engine is destroyed before a new control and its view model
            // replace it.
            Reset();

            if (MapEngineImplementation is NativeMapEngine)
            {
                 Content = new ExtendedMapControl();
            }
            else if (MapEngineImplementation is LeafletMapEngine)
            {
                Content = new LeafletMapControl();
            }

            // Null when there is no content or its binding context is not a MapEngineViewModel.
            MapEngine = Content?.BindingContext as MapEngineViewModel;
        }

        private void Reset()
        {
            if (MapEngine != null)
            {
                // Destroy is called at most once per engine because the property is cleared right
                // after.
                MapEngine.Destroy();
                MapEngine = null;
            }

            // A null implementation removes the control entirely.
            if (MapEngineImplementation == null)
            {
                Content = null;
                MapEngine = null;
            }
        }
    }
}
