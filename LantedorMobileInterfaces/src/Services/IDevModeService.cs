/*
 * Lists dev-mode setting names, reports each setting's Type and string value by name, and clears
 * them; PersistSettings is settable.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IDevModeService
    {
        bool PersistSettings { get; set; }
        IList<string> GetAllPossibleSettings();
        void ClearDevModeSettings();
        Type GetSettingType(string settingName);
        string GetSettingValue(string settingName);
    }
}
