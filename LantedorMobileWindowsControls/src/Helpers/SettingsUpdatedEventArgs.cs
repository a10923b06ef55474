using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    public class SettingsUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries one changed setting as a key and value pair. The value is boxed as object, so
        /// handlers must cast it.
        /// </summary>
        public KeyValuePair<string, object> Update { get; }

        public SettingsUpdatedEventArgs(string key, object value) => Update = new KeyValuePair<string, object>(key, value);
    }
}
