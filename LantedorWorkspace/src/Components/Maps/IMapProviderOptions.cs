namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The settings a map provider gives the map engine.
    /// </summary>
    public interface IMapProviderOptions
    {
    }
}
