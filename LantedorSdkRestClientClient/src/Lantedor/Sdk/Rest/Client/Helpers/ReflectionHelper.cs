/*
 * Looks up attributes of type T on classes and their properties through reflection. GetAll scans
 * each call, while GetAttribute caches results per type and property name behind a lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class ReflectionHelper<T> where T : Attribute
    {
        /// <summary>
        /// Get all attribute of a class
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<KeyValuePair<T, Type>> GetAll(Type type)
        {
            // No caching here: every call reflects over all public properties again.
            var list = new List<KeyValuePair<T, Type>>();
            PropertyInfo[] properties = type.GetProperties();
            foreach (var property in properties)
            {
                var typeAttrib = property?.GetCustomAttribute<T>();
                if (typeAttrib != null)
                {
                    list.Add(new KeyValuePair<T, Type>(typeAttrib, property.PropertyType));
                }
            }

            return list;
        }

        /// <summary>
        /// Keyed first by type and then by property name. The empty name stands for the attribute
        /// on the type itself.
        /// </summary>
        private Dictionary<Type, Dictionary<string, T>> _dictAttritubes = new Dictionary<Type, Dictionary<string, T>>();

        public T GetAttribute(Type type, string propertyName = "")
        {
            lock (_dictAttritubes)
            {
                if (_dictAttritubes.ContainsKey(type))
                {
                    if (_dictAttritubes[type].ContainsKey(propertyName))
                    {
                        return _dictAttritubes[type][propertyName];
                    }
                }
            }

            // The second lock checks again before adding, so two callers that both missed the
            // first check cannot add the same type or name twice.
            lock (_dictAttritubes)
            {
                if (_dictAttritubes.ContainsKey(type))
                {
                    if (_dictAttritubes[type].ContainsKey(propertyName))
                    {
                        return _dictAttritubes[type][propertyName];
                    }
                }
                else
                {
                    _dictAttritubes.Add(type, new Dictionary<string, T>());
                }

                T typeAttrib = null;

                if (!String.IsNullOrEmpty(propertyName))
                {
                    PropertyInfo property = type.GetProperty(propertyName);
                    // An unknown property name yields null rather than an exception.
                    typeAttrib = property?.GetCustomAttribute<T>();
                }
                else
                {
                    typeAttrib = type.GetCustomAttribute<T>();
                }

                // Null results are cached as well, so repeated lookups of a missing attribute skip
                // reflection.
                _dictAttritubes[type].Add(propertyName, typeAttrib);

                return typeAttrib;
            }
        }
    }
}
