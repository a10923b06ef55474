/*
 * Copies every key of an Android Bundle into a dictionary, reading each value as a string.
 */
using System.Collections.Generic;

using Android.OS;

namespace Lantedor.SecurityCenterMobile.Android
{
    public static class Extensions
    {
        public static Dictionary<string, object> ToDictionary(this  Bundle bundle)
        {
            Dictionary<string, object> bundleAsDictionary = new Dictionary<string, object>();
            foreach (var key in bundle.KeySet())
            {
                // Non-string values, such as a boolean restriction, come back from GetString as
                // null.
                bundleAsDictionary.Add(key, bundle.GetString(key));
            }

            return bundleAsDictionary;
        }
    }
}
