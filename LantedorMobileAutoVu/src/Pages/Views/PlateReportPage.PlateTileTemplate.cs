/*
 * Builds, in code, a padded Tile with a search icon whose main text, secondary text and thumbnail
 * bind to the current binding context, and resolves the converters those bindings need.
 * LoadDataTemplate creates and binds the tile, and calls FindResource for each converter key.
 * FindResource searches parentValues first, then application resources, so parentValues must be
 * set before LoadDataTemplate runs for page-level converters to be found.
 */
namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    using Lantedor.Mobile.Windows.Controls;
    using Lantedor.Mobile.Windows.Controls.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class PlateReportPage : Lantedor.Mobile.UI.Core.Components.ExtendedContentPage
    {
        private sealed partial class PlateTileTemplateLoader
        {
            /// <summary>
            /// Searched in array order; when null, only application resources are consulted.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var tile = new Tile();
                tile.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(8));

                var icon = new IconExtension { Source = Lantedor.Enums.Icons.Search };
                // The markup extension is evaluated directly to get the icon, and the cast assumes
                // it yields a string.
                tile.Icon = (string)((IMarkupExtension)icon).ProvideValue(null);

                // Binding "." hands the whole item to the converter; a missing key gives a null
                // converter, which the cast allows.
                tile.SetBinding(Tile.MainTextProperty, new Binding(".", converter: (IValueConverter)FindResource("PlateItemToTitleConverter")));
                tile.SetBinding(Tile.SecondaryTextProperty, new Binding("Timestamp", converter: (IValueConverter)FindResource("ShortDatetimeToNativeConverter")));
                tile.SetBinding(Tile.ThumbnailProperty, new Binding("ContextThumbnailImage"));

                return tile;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var value in parentValues)
                    {
                        // The first match wins, so earlier entries shadow later ones and
                        // application resources.
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        {
                            return resource;
                        }

                        if (value is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryResource))
                        {
                            return dictionaryResource;
                        }
                    }
                }

                var applicationResources = Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationResource))
                {
                    return applicationResource;
                }

                // Reached when no source holds the key.
                return null;
            }
        }
    }
}
