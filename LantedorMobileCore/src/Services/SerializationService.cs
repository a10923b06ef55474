/*
 * Serializes an object to a JSON or XML string, choosing the serializer by SerializationFormat.
 * SerializeObject rejects null, gets a fresh serializer from GetObjectSerializer on every call,
 * and substitutes a new SerializationSettings when none is given. Any failure, including an
 * unsupported format, is traced with the type and format and then rethrown.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Lantedor.Mobile.Core.Services
{
    public class SerializationService : ISerializationService
    {
        public string SerializeObject<T>(T instance, SerializationFormat format, SerializationSettings settings = null)
        {
            // Thrown before the try, so a null instance is not traced.
            if (instance == null)
            {
                throw new SerializationException("Unable to serialize a null object");
            }

            string result = null;

            try
            {
                // typeof(T) is the declared type, not the instance's runtime type; only the XML
                // serializer uses it.
                result = GetObjectSerializer(format, typeof(T)).SerializeObject(instance, settings ?? new SerializationSettings());
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal($"An error occurred while serializing an object of type {typeof(T)} to {format}", e, this);

                // Rethrown after tracing, so callers still see the failure.
                throw e;
            }

            return result;
        }

        #region Serializers

        /// <summary>
        /// An unknown format throws InvalidOperationException; this runs inside SerializeObject's
        /// try, so it is traced and rethrown there.
        /// </summary>
        private ISerializer GetObjectSerializer(SerializationFormat format, Type type)
        {
            switch (format)
            {
                case SerializationFormat.Json:
                    return new JsonSerializer();

                case SerializationFormat.Xml:
                    return new XmlSerializer(type);

                default:
                    throw new InvalidOperationException($"No serializer is specified to handle serialization format {format}");
            }
        }

        private interface ISerializer
        {
            string SerializeObject(object instance, SerializationSettings settings);
        }

        private class JsonSerializer : ISerializer
        {
            public string SerializeObject(object instance, SerializationSettings settings)
            {
                // Serializes the runtime object. Of the settings, only Indented is used, choosing
                // indented or single-line output.
                return Newtonsoft.Json.JsonConvert.SerializeObject(instance,
                    new Newtonsoft.Json.JsonSerializerSettings
                    {
                        Formatting = settings.Indented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None
                    });
            }
        }

        private class XmlSerializer : ISerializer
        {
            private readonly Type _type;

            public XmlSerializer(Type type)
            {
                _type = type;
            }

            /// <summary>
            /// Settings are ignored here, so Indented has no effect on XML. A new
            /// System.Xml.Serialization.XmlSerializer is built for the stored type on each call.
            /// </summary>
            public string SerializeObject(object instance, SerializationSettings settings)
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(_type);

                using (var stringWriter = new StringWriter())
                {
                    serializer.Serialize(stringWriter, instance);

                    return stringWriter.ToString();
                }
            }
        }

        #endregion
    }
}
