/*
 * Static hub for localized strings and embedded images, used by the markup extension and by code.
 * Strings come from .resources tables found per assembly and are cached per culture and key; the
 * current culture drives both the lookup and the Modified event that refreshes bound text. Images
 * resolve from file paths, from the caller's own or parent assembly's manifest resources, or from
 * the shared images assembly, with an optional cache. A separate keyed buffer holds BufferedImage
 * entries, whose streams become platform images through the callback set by Initialize, which must
 * run before those images are first read.
 */
using Lantedor.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using Xamarin.Forms;

namespace Lantedor.Resources
{
    public static class ResourcesProvider
    {
        // ======================================================================
        // ----- PROPERTIES ---------------------------------------------
        // ======================================================================
        public static readonly System.Globalization.CultureInfo EnglishCulture = new System.Globalization.CultureInfo("en");
        public static readonly System.Globalization.CultureInfo FrenchCulture = new System.Globalization.CultureInfo("fr");

        private const string ImageAssemblyName = "Lantedor.Resources.Images";
        /// <summary>
        /// Starts as the thread's UI culture. The static constructor then switches it to English,
        /// which raises Modified when the two differ.
        /// </summary>
        private static System.Globalization.CultureInfo _currentCulture = System.Globalization.CultureInfo.CurrentUICulture;
        private static readonly List<System.Globalization.CultureInfo> _allCultures = new List<System.Globalization.CultureInfo>()
        {
            EnglishCulture, FrenchCulture
        };

        private static readonly Assembly _baseImagesAssembly;
        private static readonly ResourceManager _defaultResourceManager;
        /// <summary>
        /// Holds one resource manager per assembly, including the fallback default manager, so the
        /// manifest scan runs once per assembly.
        /// </summary>
        private static readonly Dictionary<Assembly, ResourceManager> _managers = new Dictionary<Assembly, ResourceManager>();
        /// <summary>
        /// Caches shared-assembly images by exact key; it is used only when UseBuffer is on.
        /// </summary>
        private static readonly Dictionary<string, Xamarin.Forms.ImageSource> _imagesBuffer = new Dictionary<string, Xamarin.Forms.ImageSource>();
        /// <summary>
        /// Maps culture, then key, to the looked-up value. A key the table lacks is stored as null,
        /// so it is not looked up again for that culture.
        /// </summary>
        private static readonly Dictionary<System.Globalization.CultureInfo, Dictionary<string, string>> _stringsBuffer = new Dictionary<System.Globalization.CultureInfo, Dictionary<string, string>>();
        private static Func<Stream, object> _creationCallback;
        /// <summary>
        /// Keys are lower-cased paths for entries from GetBufferedImage, and the key as given for
        /// entries from AddBufferedImage.
        /// </summary>
        private static readonly Dictionary<string, BufferedImage> _buffer = new Dictionary<string, BufferedImage>();

        public readonly static WeakEventSource s_eventModified = new WeakEventSource();

        public static System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                return _currentCulture;
            }
            set
            {
                // CultureInfo equality compares names, so "en" and "en-US" count as a change. The
                // new value becomes the current thread's UI culture before listeners run.
                if (!Equals(value, _currentCulture))
                {
                    _currentCulture = value;
                    System.Globalization.CultureInfo.CurrentUICulture = value;

                    OnModified();
                }
            }
        }

        /// <summary>
        /// Each read returns a fresh read-only wrapper, so callers cannot change the list.
        /// </summary>
        public static IList<System.Globalization.CultureInfo> SupportedCultures => new System.Collections.ObjectModel.ReadOnlyCollection<System.Globalization.CultureInfo>(_allCultures);

        /// <summary>
        /// Both flags are fixed from the OS when the type loads: the image cache is on for Windows,
        /// file images are on for macOS.
        /// </summary>
        public static bool UseBuffer { get; private set; } = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

        public static bool UseFiles { get; private set; } = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

        public static bool DebugMode { get; private set; }
        // ======================================================================
        // ----- EVENTS -------------------------------------------------
        // ======================================================================
        public static event EventHandler Modified
        {
            add { s_eventModified.Subscribe(value); }
            remove { s_eventModified.Unsubscribe(value); }
        }
        // ======================================================================
        // ----- METHODS ------------------------------------------------
        // ======================================================================

        static ResourcesProvider()
        {
            // All field initializers, the event source among them, run before this body, so
            // raising Modified here works.
            CurrentCulture = EnglishCulture;
            _baseImagesAssembly = RetrieveBaseImagesAssembly();

            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            var resourceNames = currentAssembly.GetManifestResourceNames();
            if (resourceNames != null)
            {
                // The base name is the resource name without ".resources", so
                // "X.Resources.Resources.resources" gives "X.Resources.Resources". With no such
                // resource, the default manager stays null.
                string resourceFile = resourceNames.FirstOrDefault(x => x.EndsWith("Resources.Resources.resources"));
                if (!string.IsNullOrEmpty(resourceFile))
                {
                    int extLength = ".resources".Length;
                    resourceFile = resourceFile.Remove(resourceFile.Length - extLength, extLength);
                    _defaultResourceManager = new ResourceManager(resourceFile, currentAssembly);
                }
            }
        }

        /// <summary>
        /// Sets how a stream becomes a platform image for BufferedImage. Call it before any
        /// buffered image is read, or that image comes out null.
        /// </summary>
        public static void Initialize(Func<Stream, object> creationCallback)
        {
            _creationCallback = creationCallback;
        }

        /// <summary>
        /// Looks up the lower-cased path, which matches entries stored by GetBufferedImage; a null
        /// path gives false.
        /// </summary>
        public static bool Contains(string path)
        {
            string lcPath = path?.ToLowerInvariant();
            lock (_buffer)
            {
                if (lcPath != null)
                {
                    return _buffer.ContainsKey(lcPath);
                }
            }

            return false;
        }

        /// <summary>
        /// An existing entry for the key wins, and the stream passed in is then ignored. A null
        /// key, or a new key with a null stream, returns null.
        /// </summary>
        public static BufferedImage AddBufferedImage(string key, Stream stream)
        {
            BufferedImage bufferedImage = null;
            lock (_buffer)
            {
                if (key != null && !_buffer.TryGetValue(key, out bufferedImage))
                {
                    if (stream != null)
                    {
                        bufferedImage = new BufferedImage(key, stream);
                        _buffer.Add(key, bufferedImage);
                    }
                }
            }

            return bufferedImage;
        }

        public static BufferedImage AddBufferedImage(string key, StreamImageSource imageSource)
        {
            // A null source throws even when the key is already buffered.
            if (imageSource == null)
                throw new ArgumentNullException(nameof(imageSource));

            BufferedImage bufferedImage = null;
            lock (_buffer)
            {
                if (key != null && !_buffer.TryGetValue(key, out bufferedImage))
                {
                    // The stream is requested only for a new key, and the call waits for it while
                    // holding the buffer lock.
                    Stream stream = imageSource.Stream(CancellationToken.None).Result;
                    if (stream != null)
                    {
                        bufferedImage = new BufferedImage(key, stream);
                        _buffer.Add(key, bufferedImage);
                    }
                }
            }

            return bufferedImage;
        }

        /// <summary>
        /// The calling assembly is read outside the lock and used only when no caller is given. A
        /// miss that finds no stream is not stored, so the next call searches again. The entry
        /// keeps the path's original case, while the buffer key is lower-cased.
        /// </summary>
        public static BufferedImage GetBufferedImage(string path, object caller = null)
        {
            BufferedImage bufferedImage = null;
            string lcPath = path?.ToLowerInvariant();
            Assembly callingAssembly = Assembly.GetCallingAssembly();
            lock (_buffer)
            {
                if (lcPath != null && !_buffer.TryGetValue(lcPath, out bufferedImage))
                {
                    Stream stream = GetImageStream(path, caller ?? callingAssembly);
                    if (stream != null)
                    {
                        bufferedImage = new BufferedImage(path, stream);
                        _buffer.Add(lcPath, bufferedImage);
                    }
                }
            }

            return bufferedImage;
        }

        public static ImageSource GetImage(string key, bool forceUseFiles = false)
        {
            Xamarin.Forms.ImageSource imageToReturn = null;
            // File mode skips every cache and resource lookup. On Windows the key is taken
            // relative to a Resources folder, so "a.png" becomes "Resources\a.png".
            if (UseFiles || forceUseFiles)
            {
                var filePath = key;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    filePath = "Resources\\" + key;
                }
                return ImageSource.FromFile(filePath);
            }

            Assembly callingAssembly = Assembly.GetCallingAssembly();

            if (callingAssembly != null)
            {
#region Temp - Temporary support to use assembly resources + buffer feature
                AssemblyName asmName = callingAssembly.GetName();
                // Assemblies whose name starts with "lantedor.resources" skip their own resources
                // and go straight to the shared images assembly.
                if (!asmName.Name.ToLowerInvariant().StartsWith("lantedor.resources"))
                {
                    var fullName = asmName.Name + ".Resources." + key;
                    // Removes ".Module" from the name, so "App.Module" gives
                    // "App.Resources.x.png".
                    fullName = fullName.Replace(".Module", "");

                    // The match ignores case, but the image is loaded by fullName, which is built
                    // from the key as given.
                    var keyParsed = (".resources." + key).ToLowerInvariant();
                    var imageResourceNames = callingAssembly.GetManifestResourceNames();
                    if (imageResourceNames.Any(x => x.ToLowerInvariant().EndsWith(keyParsed)))
                    {
                        imageToReturn = Xamarin.Forms.ImageSource.FromResource(fullName, callingAssembly);
                        return imageToReturn;
                    }
                }
#endregion
            }

            lock (_imagesBuffer)
            {
                // Without the buffer, every call builds a new source; with it, a hit returns the
                // cached source. For example, "icons.add.png" is loaded as
                // "Lantedor.Resources.Images.icons.add.png".
                if (!UseBuffer || !_imagesBuffer.TryGetValue(key, out imageToReturn))
                {
                    if (_baseImagesAssembly != null)
                    {
                        try
                        {
                            string fullName = ImageAssemblyName + "." + key;
                            imageToReturn = Xamarin.Forms.ImageSource.FromResource(fullName, _baseImagesAssembly);

                            if (UseBuffer)
                            {
                                _imagesBuffer.Add(key, imageToReturn);
                            }
                        }
                        catch (Exception) { } // File not found
                    }
                }
            }

            // Null when no shared images assembly was found, or when creating the source threw.
            return imageToReturn;
        }

        public static Stream GetImageStream(string key, object caller = null)
        {
            // Slashes become dots to match manifest names, so "icons/add.png" gives
            // "icons.add.png"; a null key throws here.
            key = key.Replace('/', '.');
            Assembly assembly;
            if (caller != null)
            {
                // The caller's type picks the assembly, or the caller itself when it is an
                // assembly; without one, the calling assembly is used.
                assembly = caller as Assembly ?? caller.GetType().Assembly;
            }
            else
            {
                assembly = Assembly.GetCallingAssembly();
            }

            if (assembly != null)
            {
#region Temp - Temporary support to use assembly resources + buffer feature
                AssemblyName asmName = assembly.GetName();
                if (!asmName.Name.ToLowerInvariant().StartsWith("lantedor.resources"))
                {
                    var fullName = asmName.Name + ".Resources." + key;
                    // As in GetImage, this replace is case sensitive, so only ".Module" is
                    // removed.
                    fullName = fullName.Replace(".Module", "");

                    var keyParsed = (".resources." + key).ToLowerInvariant();
                    var imageResourceNames = assembly.GetManifestResourceNames();
                    if (imageResourceNames.Any(x => x.ToLowerInvariant().EndsWith(keyParsed)))
                    {
                        return assembly.GetManifestResourceStream(fullName);
                    }

                    // The parent assembly is searched only when the assembly's own resources lack
                    // the key, and the name is rebuilt from the parent's name.
                    Assembly parentAssembly = assembly.GetParentAssembly();
                    if (parentAssembly != null)
                    {
                        imageResourceNames = parentAssembly.GetManifestResourceNames();
                        if (imageResourceNames.Any(x => x.ToLowerInvariant().EndsWith(keyParsed)))
                        {
                            asmName = parentAssembly.GetName();
                            fullName = asmName.Name + ".Resources." + key;
                            fullName = fullName.Replace(".Module", "");
                            return parentAssembly.GetManifestResourceStream(fullName);
                        }
                    }
                }
#endregion
            }

            // This is also the only path for assemblies whose name starts with lantedor.resources.
            // It returns null when nothing matches or no shared images assembly is loaded.
            string guessedFullName = ImageAssemblyName + "." + key;

            return _baseImagesAssembly?.GetManifestResourceStream(guessedFullName);
        }

        /// <summary>
        /// An entry with no assembly searches this library's own assembly, as the other overload
        /// does for null.
        /// </summary>
        public static string GetString(StringEntry entry, bool useDefaultValue = true)
            => GetString(entry.Key, useDefaultValue, entry.Assembly);

        public static string GetString(string key, bool useDefaultValue = true, Assembly assembly = null, bool capitalizeFirstLetter = false)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException(nameof(key));
            // Debug mode shows keys instead of text, so "STR_OK" gives "[STR_OK]", and no cache is
            // touched.
            if (DebugMode)
                return '[' + key + ']';

            // Cached values are keyed by culture and key only, not by assembly, so the first value
            // found for a key in a culture is what later calls from any assembly get.
            var culture = CurrentCulture;

            string value;
            lock (_stringsBuffer)
            {
                if (!_stringsBuffer.TryGetValue(culture, out var buffer))
                {
                    buffer = new Dictionary<string, string>();
                    _stringsBuffer.Add(culture, buffer);
                }

                if (!buffer.TryGetValue(key, out value))
                {
                    if (assembly == null)
                    {
                        assembly = Assembly.GetExecutingAssembly();
                    }

                    ResourceManager resourceManager;
                    lock (_managers)
                    {
                        // An assembly without a Resources.Resources table falls back to this
                        // library's default manager, and that choice is cached even when it is
                        // null.
                        if (!_managers.TryGetValue(assembly, out resourceManager))
                        {
                            var resourceNames = assembly.GetManifestResourceNames();
                            string resourceFile = resourceNames.FirstOrDefault(x => x.EndsWith("Resources.Resources.resources"));
                            if (!string.IsNullOrEmpty(resourceFile))
                            {
                                int extLength = ".resources".Length;
                                resourceFile = resourceFile.Remove(resourceFile.Length - extLength, extLength);
                                resourceManager = new ResourceManager(resourceFile, assembly);
                            }

                            if (resourceManager == null)
                            {
                                resourceManager = _defaultResourceManager;
                            }

                            _managers.Add(assembly, resourceManager);
                        }
                    }

                    // Preset so that, with useDefaultValue, a missing table still yields the key;
                    // a found table overwrites it.
                    if (useDefaultValue)
                    {
                        value = key;
                    }

                    // Parent cultures are tried, so "fr-CA" falls back to "fr" and then to the
                    // neutral table. Nothing is cached when no table is found, so the next call
                    // tries again.
                    var resourceSet = resourceManager?.GetResourceSet(CurrentCulture, true, true);
                    if (resourceSet != null)
                    {
                        // Keys are matched ignoring case: the code names some keys in two cases
                        // (STR_SETTINGS, Str_Settings), and a table holds a name only once.
                        value = resourceSet.GetString(key, true);
                        // A key the table lacks is stored as null.
                        buffer.Add(key, value);
                    }
                }
            }

            // A cached null still falls back to the key when useDefaultValue is set.
            if (value == null && useDefaultValue)
            {
                value = key;
            }

            // The marker is stripped after caching, so the cache keeps it; "~TBT~Save" becomes
            // "Save".
            if (value != null && value.StartsWith("~TBT~", StringComparison.Ordinal))
            {
                value = value.Substring(5);
            }

            if (capitalizeFirstLetter && !string.IsNullOrEmpty(value))
            {
                // Only the first character is upper-cased, using the current culture, so
                // "settings" gives "Settings".
                value = char.ToUpper(value[0]) + value.Substring(1);
            }

            return value;
        }

        private static void OnModified()
        {
            try
            {
                // An AggregateException from raising the event is swallowed, so it does not escape
                // the culture setter.
                s_eventModified.RaiseSafe(null);
            }
            catch (AggregateException) { }
        }

        private static Assembly RetrieveBaseImagesAssembly()
        {
            string assemblyName = ImageAssemblyName.ToLowerInvariant();
            // Prefix match on the full name, so "Lantedor.Resources.Images, Version=..." is found;
            // it must already be loaded when this class initializes.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.FullName.ToLowerInvariant().StartsWith(assemblyName));
        }

        internal static object CreatePlatformImage(Stream stream)
        {
            // Without Initialize this returns null, and BufferedImage keeps that null for good.
            if (_creationCallback != null)
            {
                return _creationCallback(stream);
            }

            return null;
        }
    }
}
