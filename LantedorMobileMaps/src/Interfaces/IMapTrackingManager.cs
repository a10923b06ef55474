namespace Lantedor.Mobile.Maps.Interfaces
{
    /// <summary>
    /// What the map follows.
    /// </summary>
    public interface IMapTrackingManager
    {
        /// <summary>
        /// The identifier of the mission the map follows; null when it follows none.
        /// </summary>
        object SelectedMissionIdentifier { get; }
    }
}
