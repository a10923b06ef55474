namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The map features a type can take part in.
    /// </summary>
    public static class MapsFeature
    {
        public const string MapSearcher = nameof(MapSearcher);
    }
}
