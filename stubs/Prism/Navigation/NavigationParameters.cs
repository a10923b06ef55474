// A stand-in for Prism.Core on this machine: the values handed to the pages of one navigation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Navigation
{
    /// <summary>
    /// This stub's interface has only Add, TryGetValue and enumeration; Prism's also has
    /// ContainsKey, Count, Keys, GetValue, GetValues and an indexer.
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>
    /// This stub has only Back and New; Prism's NavigationMode also has Forward and Refresh.
    /// </summary>
    public enum NavigationMode
    {
        Back,
        New
    }

    public class NavigationParameters : INavigationParameters
    {
        internal const string NavigationModeKey = "__NavigationMode";

        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (entry.Value is T typed)
                {
                    value = typed;
                    return true;
                }

                if (entry.Value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)) && !typeof(T).IsEnum)
                {
                    value = (T)Convert.ChangeType(entry.Value, typeof(T));
                    return true;
                }
            }

            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// A copy for one step of a navigation, marked with the way it goes.
        /// </summary>
        internal static NavigationParameters ForMode(INavigationParameters parameters, NavigationMode mode)
        {
            var copy = new NavigationParameters();
            if (parameters != null)
            {
                foreach (var entry in parameters.Where(e => e.Key != NavigationModeKey))
                    copy.Add(entry.Key, entry.Value);
            }

            copy.Add(NavigationModeKey, mode);
            return copy;
        }
    }

    public static class INavigationParametersExtensions
    {
        /// <summary>
        /// The way the navigation went; throws when the parameters did not come from a navigation.
        /// </summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters.TryGetValue(NavigationParameters.NavigationModeKey, out NavigationMode mode))
                return mode;

            throw new ArgumentNullException(nameof(parameters), "NavigationMode is not available");
        }
    }
}
