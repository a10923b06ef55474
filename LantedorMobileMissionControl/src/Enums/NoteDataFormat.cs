/*
 * Note data formats; System.Text.Json writes and reads these as their names rather than numbers.
 */
using System.Text.Json.Serialization;

namespace Lantedor.Mobile.MissionControl.Enums
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum NoteDataFormat
    {
        Unknown = 0,
        JSON = 1,
        XML = 2
    }
}
