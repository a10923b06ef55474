/*
 * Converts objects to and from XML text with XmlSerializer. The synchronous methods throw on
 * failure. The async variants run the same call on the thread pool, log the exception through
 * Application.Current.Trace, and return null or default(T) instead.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Lantedor.Mobile.Core;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    public static class SerializeHelper
    {
        /// <summary>
        /// The serializer is built from the runtime type, so a null instance throws at GetType.
        /// Writing through a StringWriter makes the XML declaration say utf-16.
        /// </summary>
        public static string XmlSerializeToString(this object instance)
        {
            var xs = new XmlSerializer(instance.GetType());
            var sb = new StringBuilder();

            using ( TextWriter sw = new StringWriter(sb))
            {
                xs.Serialize(sw, instance);
            }

            return sb.ToString();
        }

        public static Task<string> XmlSerializeToStringAsync(this object instance)
        {
            return Task.Run(() =>
            {
                try
                {
                    return instance.XmlSerializeToString();
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Unable to serialize to Xml",ex,null,nameof(XmlSerializeToStringAsync));
                    return null;
                }
            });
        }

        public static T XmlDeserializeFromString<T>(this string data)
        {
            return (T)data.XmlDeserializeFromString(typeof(T));
        }

        public static Task<T> XmlDeserializeFromStringAsync<T>(this string data)
        {
            return Task.Run(() => {
                try
                {
                    return (T)data.XmlDeserializeFromString(typeof(T));
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Unable to deserialize as Xml", ex, null, nameof(XmlDeserializeFromStringAsync));
                    // For a value type this is its zero value, so a failed read of an int can't be
                    // told apart from a real 0.
                    return default(T);
                }
            });
        }

        public static object XmlDeserializeFromString(this string data,Type type)
        {
            var xs = new XmlSerializer(type);
            object obj;

            using(TextReader sr = new StringReader(data))
            {
                obj = xs.Deserialize(sr);
            }

            return obj;
        }
    }
}
