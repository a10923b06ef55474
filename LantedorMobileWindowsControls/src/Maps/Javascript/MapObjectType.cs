/*
 * Describes the categories of map objects that the map can show, each with a text id, a display
 * name and a category. Each carries an icon for the layer list. DefaultMapObjectTypes is a shared,
 * preset list of marker types built from the icon class names in GenIcons.
 */
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public class MapObjectType
    {
        /// <summary>
        /// This field is private, so ConvertToJson leaves it out of the JSON. It holds Guid.Empty
        /// when the type is built from a string id.
        /// </summary>
        private readonly Guid _guid;

        /// <summary>
        /// Default mapObjectTypes supported by Web-client
        /// </summary>
        public static readonly List<MapObjectType> DefaultMapObjectTypes = new List<MapObjectType>(){
            new MarkerMapObjectType("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E6", "Camera", MapObjectCategory.Marker)
            {
                // The list and its icon objects are static and mutable, so a change made by one
                // caller is seen by every other user. Only the two platform pin entries pass
                // false, which makes them non-clusterable.
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#008BC0",
                    IconClassName = GenIcons.Camera
                }
            },
            new MarkerMapObjectType("E37FC92D-57EA-432F-8436-4A09D58D9BB0", "TileLayout", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#008BC0",
                    IconClassName = GenIcons.TileLayout
                }
            },
            new MarkerMapObjectType("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E9", "Door", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#C9243F",
                    IconClassName = GenIcons.Door
                }
            },
            new MarkerMapObjectType("29FC0073-8F91-4D0A-A30F-EB3CBDAC69F6", "Alarm", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#C7C7C7",
                    IconClassName = GenIcons.Alarm
                }
            },
            new MarkerMapObjectType("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE114", "LprUnit", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#FFB444",
                    IconClassName = GenIcons.LprUnit
                }
            },
            new MarkerMapObjectType("4C127AAB-04CC-4C7C-9898-2808708DDF58", "TilePlugin", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#22282f",
                    IconClassName = GenIcons.TilePlugin
                }
            },
            new MarkerMapObjectType(@"57537B1D-81AA-42F9-8E27-1B9E689B37E4", "Macro", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#22282f",
                    IconClassName = GenIcons.Macro
                }
            },
            new MarkerMapObjectType("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E7", "Sequence", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#008BC0",
                    IconClassName = GenIcons.Sequence
                }
            },
            new MarkerMapObjectType("C3331B66-011A-4AEE-A13D-121D8602DA60", "MobileUser", MapObjectCategory.Marker)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#0000FF",
                    IconClassName = GenIcons.MobileUser
                }
            },
            // For Android
            new MarkerMapObjectType("google-pin", "AndroidPin", MapObjectCategory.Marker, false)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#0000FF",
                    IconClassName = GenIcons.AndroidPin
                }
            },
            // For iOS
            new MarkerMapObjectType("ios-pin", "IOSPin", MapObjectCategory.Marker, false)
            {
                Icon = new Model.MarkerIconOptions()
                {
                    Color = "#ff5c47",
                    IconClassName = GenIcons.IOSPin
                }
            },
        };

        /// <summary>
        /// Written to JSON as the enum name, such as "Marker", instead of its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MapObjectCategory Category { get; }

        /// <summary>
        /// Name of the css icon class ex.: "gen-ico"
        /// </summary>
        public string IconName { get; }

        /// <summary>
        /// should be same as the mapObjectType guid form MapapObjectTYpeGuids.cs
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Name to be shown in the layer selection widget
        /// </summary>
        public string Name { get; }

        public MapObjectType(Guid id, string name, MapObjectCategory category)
        {
            _guid = id;
            // Guid.ToString gives lowercase text, so a Guid made from "DC2D9DD8-…" yields an Id
            // that differs in case from the same value passed as a string.
            Id = _guid.ToString();
            Name = name;
            Category = category;
        }

        public MapObjectType(string id, string name, MapObjectCategory category)
        {
            _guid = Guid.Empty;
            // The id text is kept exactly as given, including case, or non-Guid values such as
            // "ios-pin".
            Id = id;
            Name = name;
            Category = category;
        }

        /// <summary>
        /// Default icon of the css icon class ex.: "gen-ico"
        /// </summary>
        public static class GenIcons
        {
            /// <summary>
            /// The fields are not readonly, but DefaultMapObjectTypes copies them when it is built,
            /// so a later assignment does not change the preset icons.
            /// </summary>
            public static string Camera = "gen-ico-camera";

            public static string TileLayout = "gen-ico-tile-pattern";

            public static string Door = "gen-ico-door-opened";

            public static string Alarm = "gen-ico-alarm";

            public static string LprUnit = "gen-ico-sharp";

            public static string TilePlugin = "sc-directory";

            public static string Macro = "gen-ico-script";

            public static string Sequence = "sc-camera-sequence";

            public static string MobileUser = "gen-ico-person";

            public static string AndroidPin = "gen-ico-map-pin";

            public static string IOSPin = "sc-pin-1";
        }
    }
}
