namespace Lantedor.Mobile.Interfaces.Data 
{
    /// <summary>
    /// Widget view
    /// </summary>
    public interface IWidgetView
    {
        /// <summary>
        /// The UI View of this widget
        /// </summary>
        object View { get; }
    }
}
