// A stand-in for Prism.Forms on this machine: the names pages are registered under for navigation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Navigation
{
    public static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> s_pageTypes = new Dictionary<string, Type>();

        public static void Register(string name, Type pageType)
        {
            lock (s_pageTypes)
                s_pageTypes[name] = pageType;
        }

        public static Type GetPageType(string name)
        {
            lock (s_pageTypes)
                return s_pageTypes.TryGetValue(name, out var pageType) ? pageType : null;
        }

        public static string GetPageName(Type pageType)
        {
            lock (s_pageTypes)
                return s_pageTypes.FirstOrDefault(e => e.Value == pageType).Key;
        }
    }
}
