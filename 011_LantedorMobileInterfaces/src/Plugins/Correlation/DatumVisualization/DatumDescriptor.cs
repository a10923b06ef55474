namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// How the datums of one type are shown, read from their registration's JSON descriptor.
    /// </summary>
    public class DatumDescriptor
    {
        public bool IsVisible { get; set; } = true;

        public bool IsClusterable { get; set; } = true;
    }
}
