namespace Lantedor.Workspace.Components.Maps.Views
{
    /// <summary>
    /// A view that can show a halo around its pin, e.g. while in alarm.
    /// </summary>
    public interface IHaloMapObjectView : IMapObjectView
    {
        bool HaloVisible { get; set; }
    }
}
