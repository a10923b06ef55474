using System;
using System.Collections.Generic;
using System.Reflection;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Common;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    /// <summary>
    /// One row of the dev-mode settings list. ApplyToPropertyInfo writes the row's value into the
    /// matching property of the settings service, but only when it differs.
    /// </summary>
    internal interface IAdvancedSettingListViewItem
    {
        string Label { get; set; }
        string ValueAsString { get; set; }
        void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService);
    }

    internal sealed class BoolAdvancedSettingItem : IAdvancedSettingListViewItem
    {
        public string Label { get; set; }
        public bool Value { get; set; }
        /// <summary>
        /// Text that is not "True" or "False" (ignoring case) is ignored and leaves Value
        /// unchanged.
        /// </summary>
        public string ValueAsString { get => Value.ToString(); set { if (bool.TryParse(value, out bool b)) Value = b; } }

        public BoolAdvancedSettingItem(string label, bool value)
        {
            Label = label;
            Value = value;
        }

        public void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService)
        {
            // The property must be of type bool, otherwise the cast throws.
            if ((bool)property.GetValue(persistentSettingsService) != Value)
                property.SetValue(persistentSettingsService, Value);
        }
    }

    internal sealed class StringAdvancedSettingItem : IAdvancedSettingListViewItem
    {
        public string Label { get; set; }
        public string ValueAsString { get; set; }

        public StringAdvancedSettingItem(string label, string value)
        {
            Label = label;
            ValueAsString = value;
        }

        public void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService)
        {
            // Only string, int and TimeSpan properties are applied; any other property type is
            // left untouched.
            if (property.PropertyType == typeof(string))
            {
                if (ValueAsString != (string)property.GetValue(persistentSettingsService))
                    property.SetValue(persistentSettingsService, ValueAsString);
            }
            else if (property.PropertyType == typeof(int))
            {
                // Throws FormatException on text that is not an integer, e.g. "12a"; "12" is
                // applied as 12.
                int valueParsedAsInt = int.Parse(ValueAsString);
                if (valueParsedAsInt != (int)property.GetValue(persistentSettingsService))
                    property.SetValue(persistentSettingsService, valueParsedAsInt);
            }
            else if (property.PropertyType == typeof(TimeSpan))
            {
                // Expects TimeSpan text such as "00:00:30", which is 30 seconds; anything
                // unparseable throws.
                TimeSpan timespanValue = TimeSpan.Parse(ValueAsString);
                if (timespanValue != (TimeSpan)property.GetValue(persistentSettingsService))
                    property.SetValue(persistentSettingsService, timespanValue);
            }

        }
    }

    internal sealed class LanguageAdvancedSettingItem : IAdvancedSettingListViewItem
    {
        public string Label { get; set; }
        public string ValueAsString { get; set; }
        public Language Value { get; set; }
        public List<Language> PickerValues { get; set; }

        public LanguageAdvancedSettingItem(string label, Language value, List<Language> pickerValues)
        {
            Label = label;
            Value = value;
            PickerValues = pickerValues;
            // ValueAsString is captured once here and is not refreshed when Value later changes.
            ValueAsString = value.ToString();
        }
        /// <summary>
        /// Update the value of the property to match the current value of the item view
        /// </summary>
        /// <param name="property"> The property to apply the current item value to</param>
        /// <param name="persistentSettingsService"> The instance of the service that is being used</param>
        public void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService)
        {
            // The property must hold a Language value, or the cast throws.
            if ((Language)property.GetValue(persistentSettingsService) != Value)
                property.SetValue(persistentSettingsService, Value);
        }
    }

    internal sealed class DistanceUnitAdvancedSettingItem : IAdvancedSettingListViewItem
    {
        public string Label { get; set; }
        public string ValueAsString { get; set; }
        public DistanceUnits Value { get; set; }
        public List<DistanceUnits> PickerValues { get; set; }

        public DistanceUnitAdvancedSettingItem(string label, DistanceUnits value, List<DistanceUnits> pickerValues)
        {
            Label = label;
            Value = value;
            PickerValues = pickerValues;
            ValueAsString = value.ToString();
        }
        /// <summary>
        /// Update the value of the property to match the current value of the item view
        /// </summary>
        /// <param name="property"> The property to apply the current item value to</param>
        /// <param name="persistentSettingsService"> The instance of the service that is being used</param>
        public void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService)
        {
            // The property must hold a DistanceUnits value, or the cast throws.
            if ((DistanceUnits)property.GetValue(persistentSettingsService) != Value)
                property.SetValue(persistentSettingsService, Value);
        }
    }

    /// <summary>
    /// Derives from Bindable so that picking a new home page raises change notification for Value.
    /// </summary>
    internal sealed class HomePageAdvancedSettingItem : Bindable, IAdvancedSettingListViewItem
    {
        private UserTaskSetting _value;

        public string Label { get; set; }
        public string ValueAsString { get; set; }
        public UserTaskSetting Value { get => _value; set => SetProperty(ref _value, value); }

        //A dictionary to convert a name given by the user to its task guid
        public Dictionary<string, Guid> NameToGuid { get; set; }
        public ActionCommand<HomePageAdvancedSettingItem> Command { get; set; }

        public HomePageAdvancedSettingItem(string label, Guid guid, ActionCommand<HomePageAdvancedSettingItem> command, List<UserTaskSetting> homePages)
        {
            Label = label;
            NameToGuid = new Dictionary<string, Guid>();
            foreach (var item in homePages)
            {
                // Titles must be unique across homePages; a repeated title makes Add throw.
                NameToGuid.Add(item.Title, item.Id);
                // If no page matches guid, Value stays null and ApplyToPropertyInfo will throw on
                // Value.Id.
                if (item.Id == guid)
                {
                    Value = item;
                }
            }

            Command = command;
        }

        /// <summary>
        /// Update the value of the property to match the current value of the item view
        /// </summary>
        /// <param name="property"> The property to apply the current item value to</param>
        /// <param name="persistentSettingsService"> The instance of the service that is being used</param>
        public void ApplyToPropertyInfo(PropertyInfo property, IPersistentSettingsService persistentSettingsService)
        {

            // Compares and stores the selected page's Guid, not its title.
            if (Value.Id != (Guid)property.GetValue(persistentSettingsService))
                property.SetValue(persistentSettingsService, Value.Id);

        }
    }

}
