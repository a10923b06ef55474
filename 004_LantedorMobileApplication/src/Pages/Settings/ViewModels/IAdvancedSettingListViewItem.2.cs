using Lantedor.Mobile.Windows.Controls.Services;
using System.Reflection;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    internal interface IAdvancedSettingListViewItem
    {
        string Label { get; set; }

        string ValueAsString { get; set; }

        /// <summary>
        /// Writes this item's value to the given settings property through the persistent settings
        /// service.
        /// </summary>
        void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService);
    }
}
