/*
 * Turns an enum value into display text from its TextAttribute. When Localize is set, the text is
 * used as a resource key; otherwise the member name is used.
 */
using System;
using System.Reflection;
using Lantedor.Mobile.Core.Attributes;
using Lantedor.Resources;

namespace Lantedor.Mobile.Core.Extensions
{
    public static class EnumExtension
    {
        public static string ToText(this Enum value)
        {
            // GetField finds nothing when ToString yields no single member name, for example for
            // undefined numeric values, so these fall back to ToString.
            var attributes = (TextAttribute[])value.GetType().GetField(value.ToString())
                ?.GetCustomAttributes(typeof(TextAttribute), false);

            return attributes != null && attributes.Length > 0 
                ? attributes[0].Localize
                    ? ResourcesProvider.GetString(attributes[0].Text, true)
                    : attributes[0].Text 
                : value.ToString();
        }
    }
}
