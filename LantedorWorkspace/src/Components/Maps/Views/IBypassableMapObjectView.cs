namespace Lantedor.Workspace.Components.Maps.Views
{
    /// <summary>
    /// A view that shows whether its device is bypassed.
    /// </summary>
    public interface IBypassableMapObjectView : IMapObjectView
    {
        bool IsBypassed { get; set; }
    }
}
