/*
 * Serialization options; Indented is read only by the JSON serializer.
 */
namespace Lantedor.Mobile.Core.Services
{
    public class SerializationSettings
    {
        public bool Indented { get; set; } = false;
    }
}
