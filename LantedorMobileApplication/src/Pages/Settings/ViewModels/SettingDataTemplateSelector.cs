using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    /// <summary>
    /// Class to select the datatemplate to use for advanced settings items based on their values
    /// </summary>
    internal class SettingDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate StringTemplate { get; set; }
        public DataTemplate LanguageTemplate { get; set; }
        public DataTemplate HomePageTemplate { get; set; }
        public DataTemplate DistanceUnitTemplate { get; set; }

        /// <summary>
        /// Specifies which datatemplate to use depending on the type of the setting item
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Order matters only among these types; anything not matched, including
            // StringAdvancedSettingItem, falls through to StringTemplate.
            if (item is BoolAdvancedSettingItem)
            {
                return BoolTemplate;
            }


            else if (item is LanguageAdvancedSettingItem)
            {
                return LanguageTemplate;
            }

            else if (item is DistanceUnitAdvancedSettingItem)
            {
                return DistanceUnitTemplate;
            }

            else if (item is HomePageAdvancedSettingItem)
            {
                return HomePageTemplate;

            }
            else
            {
                // Fallback for string items and any other item type, so every row gets a template.
                return StringTemplate;
            }
        }
    }
}
