/*
 * Fixed lists of SDK entity type keys, each naming the kinds of entity offered by the view or
 * filter in its field name. Each is a public, mutable static list, so a change made through any
 * reference is seen by every later reader.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Model;
using EntityType = Lantedor.Sdk.Rest.Client.Client.Enumerations.EntityTypes;

namespace Lantedor.Mobile.Windows.Controls.Helpers
{
  public static class EntityTypeTemplateHelper
  {
    /// <summary>
    /// Only this list holds Alarms and IntrusionAreas.
    /// </summary>
    public static List<string> AreaViewEntityTypeTemplate = new List<string> { EntityType.Cameras, EntityType.Doors, EntityType.TileLayouts, EntityType.Sequences, EntityType.TilePlugins, EntityType.LprUnits, EntityType.Patrollers, EntityType.IntrusionAreas, EntityType.Alarms };
    public static List<string> CameraEventFilterEntityTypeTemplate = new List<string> { EntityType.Cameras, EntityType.Doors, EntityType.TileLayouts, EntityType.Sequences, EntityType.LprUnits, EntityType.Patrollers };
    public static List<string> PlateReportFilterEntityTypeTemplate = new List<string> { EntityType.LprUnits, EntityType.Patrollers };
    /// <summary>
    /// Only this list holds Areas, which EntityTypesToType drops because EntityTypeToType has no
    /// case for it.
    /// </summary>
    public static List<string> MissionControlFilterEntityTypeTemplate = new List<string> { EntityType.Areas, EntityType.Cameras, EntityType.Doors, EntityType.LprUnits, EntityType.Patrollers, EntityType.TileLayouts, EntityType.TilePlugins, EntityType.Sequences };
  }
}
