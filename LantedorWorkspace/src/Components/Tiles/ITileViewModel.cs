namespace Lantedor.Workspace.Components.Tiles
{
    /// <summary>
    /// The view model of a tile.
    /// </summary>
    public interface ITileViewModel
    {
    }

    /// <summary>
    /// How a tile is to be built; each tile builder reads its own options.
    /// </summary>
    public interface ITileBuildOptions
    {
    }
}
