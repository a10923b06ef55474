using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Lantedor.Resources
{
    public static class LanguageExtensions
    {
        /// <summary>
        /// Returns the Description text of the enum member, or an empty string when it has none.
        /// </summary>
        public static string ToDescriptionString(this Language val)
        {
            // GetField takes the member name from ToString, so a value that is not a defined
            // member (a cast int) gives a null field and an empty string.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])val.GetType().GetField(val.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes?.Length > 0 ? attributes[0].Description : string.Empty;
        }
    }
}
