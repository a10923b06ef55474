/*
 * Serializes an object to a string as XML or JSON, with optional settings.
 */
namespace Lantedor.Mobile.Core.Services
{
    public enum SerializationFormat
    {
        Xml,
        Json
    }

    public interface ISerializationService
    {
        string SerializeObject<T>(T instance, SerializationFormat format, SerializationSettings settings = null);
    }
}
