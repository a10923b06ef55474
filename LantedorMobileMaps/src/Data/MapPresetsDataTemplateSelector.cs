using Lantedor.Mobile.Maps.DataTemplates;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Data
{
    /// <seealso cref="Xamarin.Forms.DataTemplateSelector" />
    public class MapPresetsDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Built once per selector and reused for every item, since all presets share one template.
        /// </summary>
        private readonly MapPresetSelectionTemplate _mapPresetTemplate;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPresetsDataTemplateSelector"/> class.
        /// </summary>
        public MapPresetsDataTemplateSelector()
        {
            _mapPresetTemplate = new MapPresetSelectionTemplate();
        }

        /// <summary>
        /// When implemented by a deriving class, returns a <see cref="T:Xamarin.Forms.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The object to return a <see cref="T:Xamarin.Forms.DataTemplate" /> for.</param>
        /// <param name="container">The object that will display <paramref name="item" />.</param>
        /// <returns>
        /// A <see cref="T:Xamarin.Forms.DataTemplate" /> for <paramref name="item" /> and <paramref name="container" />, or <see langword="null" />.
        /// </returns>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every item gets the same template, looked up by the "MapPresetsTemplate" key; a
            // missing key yields null.
            return _mapPresetTemplate["MapPresetsTemplate"] as DataTemplate;
        }
    }
}
