/*
 * Location choices: none, a coordinate, an entity, or an entity on the map.
 */
namespace Lantedor.Mobile.MissionControl.Enums
{
    public enum LocationChoice
    {
        None, Coordinate, Entity, EntityOnMap
    }
}
