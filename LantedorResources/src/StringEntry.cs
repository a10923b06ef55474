/*
 * Pairs a string key with the assembly whose resources ResourcesProvider.GetString should search;
 * a null assembly means this library's own. The caller constructor takes the assembly of the
 * caller's type, and ToString gives text such as "StringEntry: STR_OK (MyApp)".
 */
using System.Reflection;

namespace Lantedor.Resources
{
    public struct StringEntry
    {
        public Assembly Assembly { get; }

        public string Key { get; }

        public StringEntry(string key)
        {
            Key = key;
            Assembly = null;
        }

        public StringEntry(string key, object caller)
        {
            Key = key;
            Assembly = null;

            Assembly assembly = caller?.GetType().Assembly;
            if (assembly != null)
            {
                Assembly = assembly;
            }
        }

        public StringEntry(string key, Assembly assembly)
        {
            Key = key;
            Assembly = assembly;
        }

        public override string ToString()
        {
            var t = GetType();

            var toString = t.Name + ": " + Key;
            if (Assembly != null)
            {
                toString = toString + " (" + Assembly.GetName()?.Name + ")";
            }
            return toString;
        }
    }
}
