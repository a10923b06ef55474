/*
 * XAML markup extension that turns a resource key into a binding. Image-typed target properties
 * and keys ending in ".png" get a one-way binding to a fixed image; every other key gets a binding
 * whose converter looks the string up through ResourcesProvider. All string bindings share one
 * static source, whose Culture property is rewritten when the provider raises Modified, so each
 * binding re-runs its converter and picks up the text for the new culture. The converter parameter
 * carries the key, the assembly whose resources to search and the capitalize flag.
 */
using System;
using System.Reflection;
using Lantedor.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Resources
{
    [ContentProperty("Source")]
    public sealed class ResourceExtension : IMarkupExtension<BindingBase>
    {
        // ======================================================================
        // ----- FIELDS -------------------------------------------------
        // ======================================================================
        private string _key;

        /// <summary>
        /// Shared by all string bindings. Its Culture value only triggers updates; the converter
        /// ignores it.
        /// </summary>
        private static readonly BindingSource _bindingSource = new BindingSource();

        private static readonly ResourceConverter _resourceConverter = new ResourceConverter();

        /// <summary>
        /// When true, the whole looked-up string is upper-cased with invariant rules, not just its
        /// first letter.
        /// </summary>
        private bool _capitalize = false;

        // ======================================================================
        // ----- PROPERTIES ---------------------------------------------
        // ======================================================================
        public string Source
        {
            get { return _key; }
            set { _key = value; }
        }

        public bool Capitalize
        {
            get => _capitalize;
            set => _capitalize = value;
        }

        /// <summary>
        /// Passed to GetImage only for image-typed targets; the ".png" path below does not pass it.
        /// </summary>
        public bool UseNativeFiles { get; set; }

        // ======================================================================
        // ----- CONSTRUCTORS -------------------------------------------
        // ======================================================================
        static ResourceExtension()
        {
            // Runs once, when the type is first used, so a single static handler serves every
            // binding.
            ResourcesProvider.Modified += OnResourcesProviderModified;
        }

        public ResourceExtension()
        {
        }

        public ResourceExtension(string key)
        {
            _key = key;
        }

        // ======================================================================
        // ----- METHODS ------------------------------------------------
        // ======================================================================
        BindingBase IMarkupExtension<BindingBase>.ProvideValue(IServiceProvider serviceProvider)
        => ProvideValue(serviceProvider) as BindingBase;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a service provider or a bindable target property, the image-property branch
            // is skipped and the key is handled by its ending.
            IProvideValueTarget target = serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            BindableProperty bp = target?.TargetProperty as BindableProperty;
            if (bp != null)
            {
                if (bp.ReturnType == typeof(FileImageSource) || bp.ReturnType == typeof(ImageSource))
                {
                    // Each lookup gets its own source, so every image binding made here keeps the
                    // image for its own key.
                    var imageBindingSource = new BindingSource { ImageSource = ResourcesProvider.GetImage(_key, UseNativeFiles) };

                    // BindingSource.ImageSource raises no change notice, so the image is read once
                    // and does not follow later culture changes.
                    return new Binding { Mode = BindingMode.OneWay, Path = "ImageSource", Source = imageBindingSource };
                }
            }

            Assembly resourceManagerAssembly = null;
            // Source must be set by now, since a null key throws here.
            bool isAPngFile = _key.EndsWith(".png");
            if (isAPngFile)
            {
                var imageBindingSource = new BindingSource { ImageSource = ResourcesProvider.GetImage(_key) };
                return new Binding { Mode = BindingMode.OneWay, Path = "ImageSource", Source = imageBindingSource };
            }

            IRootObjectProvider uriContext = serviceProvider?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
            object rootObject = uriContext?.RootObject;
            // The assembly is taken from the root object's type, or else from the calling
            // assembly. If GetParentAssembly returns an assembly, that parent replaces it.
            if (rootObject != null)
            {
                resourceManagerAssembly = rootObject.GetType().Assembly;
            }
            else
            {
                resourceManagerAssembly = Assembly.GetCallingAssembly();
            }

            if (resourceManagerAssembly != null)
            {
                Assembly parentAssembly = resourceManagerAssembly.GetParentAssembly();
                if (parentAssembly != null)
                {
                    resourceManagerAssembly = parentAssembly;
                }

#pragma warning disable
                var result = ResourcesProvider.GetString(_key, false, resourceManagerAssembly);
#pragma warning restore
            }

            // The converter repeats the lookup each time Culture changes; Culture starts at the
            // default "en".
            return new Binding
            {
                Mode = BindingMode.OneWay,
                Path = "Culture",
                Source = _bindingSource,
                Converter = _resourceConverter,
                ConverterParameter = new BindingEntry(_key, resourceManagerAssembly, _capitalize)
            };
        }

        private static void OnResourcesProviderModified(object sender, EventArgs e)
        {
            // SetValue with the same two-letter name raises no change, so a switch between, say,
            // en-US and en-GB does not refresh these bindings.
            _bindingSource.Culture = ResourcesProvider.CurrentCulture.TwoLetterISOLanguageName;
        }

        private sealed class BindingEntry
        {
            public Assembly Assembly { get; }

            public string Key { get; }

            public bool Capitalize { get; }

            public BindingEntry(string key, Assembly assembly, bool capitalize)
            {
                Key = key;
                Assembly = assembly;
                Capitalize = capitalize;
            }
        }

        private sealed class BindingSource : BindableObject
        {
            public ImageSource ImageSource { get; set; }

            private static readonly BindableProperty CultureProperty = BindableProperty.Create(nameof(Culture), typeof(string), typeof(BindingSource), "en", BindingMode.OneWay);

            public string Culture
            {
                get => (string)GetValue(CultureProperty);
                set => SetValue(CultureProperty, value);
            }
        }

        private sealed class ResourceConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Any parameter other than a BindingEntry gives null. The lookup passes
                // useDefaultValue false, so a missing key gives null, and the upper-casing keeps
                // it null.
                if (parameter is BindingEntry entry)
                {
                    var result = ResourcesProvider.GetString(entry.Key, false, entry.Assembly);
                    return entry.Capitalize ? result?.ToUpperInvariant() : result;
                }

                return null;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
        }
    }
}
