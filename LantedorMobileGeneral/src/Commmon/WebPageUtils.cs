/*
 * Makes sure each address has a scheme or a network path.
 */
using System;

namespace Lantedor.Mobile.General.Commmon
{
    public static class WebPageUtils
    {
        public static string MakeCompatible(string url)
        {
            if (!(url.ToLower().StartsWith("http") || url.ToLower().StartsWith("https") || url.StartsWith("\\\\")))
            {
                return url.Insert(0, $"http://");
            }
            return url;
        }
    }
}
