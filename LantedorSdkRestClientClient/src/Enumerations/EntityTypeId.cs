using System;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Guid Ids of all common entity types.
    /// </summary>
    public static class EntityTypeId
    {
        /// <summary>
        /// Id of area type.
        /// </summary>
        public static Guid Area = new Guid("5361E622-411B-4101-8A07-9AF19279EADD");
        /// <summary>
        /// Area type as string.
        /// </summary>
        public const string AreaString = "5361E622-411B-4101-8A07-9AF19279EADD";

        /// <summary>
        /// Id of camera type.
        /// </summary>
        public static Guid Camera = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E6");
        /// <summary>
        /// Camera type as string.
        /// </summary>
        public const string CameraString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E6";

        /// <summary>
        /// Id of door type.
        /// </summary>
        public static Guid Door = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E9");
        /// <summary>
        /// Door type as string.
        /// </summary>
        public const string DoorString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E9";

        /// <summary>
        /// Id of alarm type.
        /// </summary>
        public static Guid Alarm = new Guid("29FC0073-8F91-4D0A-A30F-EB3CBDAC69F6");
        /// <summary>
        /// Alarm type as string.
        /// </summary>
        public const string AlarmString = "29FC0073-8F91-4D0A-A30F-EB3CBDAC69F6";

        /// <summary>
        /// Id of device type.
        /// </summary>
        public static Guid Device = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE113");
        /// <summary>
        /// Device type as string.
        /// </summary>
        public const string DeviceString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE113";

        /// <summary>
        /// Id of intrusion area type.
        /// </summary>
        public static Guid IntrusionArea = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE112");
        /// <summary>
        /// Intrusion area type as string.
        /// </summary>
        public const string IntrusionAreaString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE112";

        /// <summary>
        /// Id of zone type.
        /// </summary>
        public static Guid Zone = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE111");
        /// <summary>
        /// Zone type as string.
        /// </summary>
        public const string ZoneString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE111";

        /// <summary>
        /// Id of LPR unit type.
        /// </summary>
        public static Guid LPRUnit = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE114");
        /// <summary>
        /// LPR Unit type as string.
        /// </summary>
        public const string LPRUnitString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE114";

        /// <summary>
        /// Id of LPR device type.
        /// </summary>
        public static Guid LPRDevice = new Guid("38DA933C-2B98-4B99-ADA4-A7DD2EF87CD2");
        /// <summary>
        /// LPR Device type as string.
        /// </summary>
        public const string LPRDeviceString = "38DA933C-2B98-4B99-ADA4-A7DD2EF87CD2";

        /// <summary>
        /// Id of ellipse type.
        /// </summary>
        public static Guid Ellipse = new Guid("79112DA3-3D3F-443E-8109-F2EA29D85035");
        /// <summary>
        /// Ellipse type as string.
        /// </summary>
        public const string EllipseString = "79112DA3-3D3F-443E-8109-F2EA29D85035";

        /// <summary>
        /// Id of rectangle type.
        /// </summary>
        public static Guid Rectangle = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE119");
        /// <summary>
        /// Rectangle type as string.
        /// </summary>
        public const string RectangleString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE119";

        /// <summary>
        /// Id of line type.
        /// </summary>
        public static Guid Line = new Guid("DC2D9DD8-4C27-4E9B-B62F-63D04CFC1019");
        /// <summary>
        /// Line type as string.
        /// </summary>
        public const string LineString = "DC2D9DD8-4C27-4E9B-B62F-63D04CFC1019";

        /// <summary>
        /// Id of image type.
        /// </summary>
        public static Guid Image = new Guid("0907310E-CA60-40AD-98C1-C4B6E5D1359C");
        /// <summary>
        /// Image type as string.
        /// </summary>
        public const string ImageString = "0907310E-CA60-40AD-98C1-C4B6E5D1359C";

        /// <summary>
        /// Id of macro type.
        /// </summary>
        public static Guid Macro = new Guid("57537B1D-81AA-42F9-8E27-1B9E689B37E4");
        /// <summary>
        /// Macro type as string.
        /// </summary>
        public const string MacroString = "57537B1D-81AA-42F9-8E27-1B9E689B37E4";

        /// <summary>
        /// Id of map type.
        /// </summary>
        public static Guid Map = new Guid("B23BD887-1EFF-41AA-8152-9EF204A365C5");
        /// <summary>
        /// Map type as string.
        /// </summary>
        public const string MapString = "B23BD887-1EFF-41AA-8152-9EF204A365C5";

        /// <summary>
        /// Id of reader type.
        /// </summary>
        public static Guid Reader = new Guid("71A9A544-8400-429B-84DA-4E7E21C6A661");
        /// <summary>
        /// Reader type as string.
        /// </summary>
        public const string ReaderString = "71A9A544-8400-429B-84DA-4E7E21C6A661";

        /// <summary>
        /// Id of sequence type.
        /// </summary>
        public static Guid Sequence = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E7");
        /// <summary>
        /// Sequence type as string.
        /// </summary>
        public const string SequenceString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE1E7";

        /// <summary>
        /// Id of text type.
        /// </summary>
        public static Guid Text = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE118");
        /// <summary>
        /// Text type as string.
        /// </summary>
        public const string TextString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE118";

        /// <summary>
        /// Id of tile plugin type.
        /// </summary>
        public static Guid TilePlugin = new Guid("4C127AAB-04CC-4C7C-9898-2808708DDF58");
        /// <summary>
        /// Tile Plugin type as string.
        /// </summary>
        public const string TilePluginString = "4C127AAB-04CC-4C7C-9898-2808708DDF58";

        /// <summary>
        /// Id of custom entity type.
        /// </summary>
        public static Guid CustomEntity = new Guid("B815E823-F5A1-4D87-8045-9DF2FB07BCF7");
        /// <summary>
        /// Custom entity type as string.
        /// </summary>
        public const string CustomEntityString = "B815E823-F5A1-4D87-8045-9DF2FB07BCF7";

        /// <summary>
        /// Id of polygon type.
        /// </summary>
        public static Guid Polygon = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE120");
        /// <summary>
        /// Polygon type as string.
        /// </summary>
        public const string PolygonString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE120";

        /// <summary>
        /// Id of cluster type.
        /// </summary>
        public static Guid Cluster = new Guid("DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE121");
        /// <summary>
        /// Cluster type as string.
        /// </summary>
        public const string ClusterString = "DC2D9DD8-4E9F-4F84-9E3C-3A187C6FE121";

        /// <summary>
        /// Id of Access Control Unit type.
        /// </summary>
        public static Guid AccessControlUnit = new Guid("8F9D6059-AA93-435C-8438-2D1355AF336D");
        /// <summary>
        /// Access Control Unit type as string.
        /// </summary>
        public const string AccessControlUnitString = "8F9D6059-AA93-435C-8438-2D1355AF336D";

        /// <summary>
        /// Id of parking zone type.
        /// </summary>
        public static Guid ParkingZone = new Guid("F6BA1729-595B-4B13-A5A2-492430BADB6B");
        /// <summary>
        /// Parking zone type as string.
        /// </summary>
        public const string ParkingZoneString = "F6BA1729-595B-4B13-A5A2-492430BADB6B";

        /// <summary>
        /// Id of tile layout type.
        /// </summary>
        public static Guid TileLayout = new Guid("E37FC92D-57EA-432F-8436-4A09D58D9BB0");
        /// <summary>
        /// Tile layout type as string.
        /// </summary>
        public const string TileLayoutString = "E37FC92D-57EA-432F-8436-4A09D58D9BB0";

        /// <summary>
        /// Id of mobile user type.
        /// </summary>
        public static Guid MobileUser = new Guid("C3331B66-011A-4AEE-A13D-121D8602DA60");
        /// <summary>
        /// Mobile user type as string.
        /// </summary>
        public const string MobileUserString = "C3331B66-011A-4AEE-A13D-121D8602DA60";

        /// <summary>
        /// Id of mobile application type.
        /// </summary>
        public static readonly Guid MobileApp = new Guid("{7FAE4449-E93C-4A5A-82DA-3B1DFF04F7A7}");
        /// <summary>
        /// Mobile application type as string.
        /// </summary>
        public const string MobileAppString = "{7FAE4449-E93C-4A5A-82DA-3B1DFF04F7A7}";

        /// <summary>
        /// Id of correlation type.
        /// </summary>
        public static readonly Guid Correlation = new Guid("{42FCB67E-63DE-4CEE-A7D6-5D297A5B7E86}");
        /// <summary>
        /// Correlation type as string.
        /// </summary>
        public const string CorrelationString = "{42FCB67E-63DE-4CEE-A7D6-5D297A5B7E86}";

        /// <summary>
        /// Check if a type is a specific entity.
        /// </summary>
        /// <param name="type">Entity type</param>
        /// <param name="entity">Entity class</param>
        /// <returns></returns>
        public static bool IsType(Guid type, Type entity)
        {
            // A null type returns false at once, before any member of entity is read. Matching
            // uses only the unqualified class name, compared ordinally, so a class from another
            // namespace that has the same name also matches.
            if (entity == null) return false;
            else if (entity.Name.Equals(nameof(AreaEntity), StringComparison.Ordinal) && type.Equals(Area)) return true;
            else if (entity.Name.Equals(nameof(CameraEntity), StringComparison.Ordinal) && type.Equals(Camera)) return true;
            else if (entity.Name.Equals(nameof(DoorEntity), StringComparison.Ordinal) && type.Equals(Door)) return true;
            else if (entity.Name.Equals(nameof(AlarmEntity), StringComparison.Ordinal) && type.Equals(Alarm)) return true;
            else if (entity.Name.Equals(nameof(LprUnitEntity), StringComparison.Ordinal) && type.Equals(LPRUnit)) return true;
            else if (entity.Name.Equals(nameof(MapEntity), StringComparison.Ordinal) && type.Equals(Map)) return true;
            else if (entity.Name.Equals(nameof(ZoneEntity), StringComparison.Ordinal) && type.Equals(Zone)) return true;
            else if (entity.Name.Equals(nameof(TileLayoutEntity), StringComparison.Ordinal) && type.Equals(TileLayout)) return true;
            else if (entity.Name.Equals(nameof(MobileUser), StringComparison.Ordinal) && type.Equals(MobileUser)) return true;
            // Any pairing not listed above returns false, including known Guids such as Reader or
            // Sequence. For example, IsType(Reader, typeof(ReaderEntity)) returns false. A branch
            // is needed here for every new entity class that should be recognised.
            return false;
        }

        /// <summary>
        /// Check if a type is a shape.
        /// </summary>
        /// <param name="typeId">Checked type</param>
        /// <returns>If the type is a shape</returns>
        public static bool IsShape(Guid typeId)
        {
            // Area counts as a shape here as well as being an entity type in its own right.
            // Cluster, Text and Image are not treated as shapes. Because the comparison is Guid
            // equality, the braces or letter case used in the source string make no difference.
            return typeId.Equals(Polygon) ||
                typeId.Equals(Ellipse) ||
                typeId.Equals(Line) ||
                typeId.Equals(Area) ||
                typeId.Equals(Rectangle);
        }
    }
}
