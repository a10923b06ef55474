/*
 * Marker clustering settings. ZoomToBoundsOnClick starts true; the others start false or zero
 * unless MapOptions.CreateDefault sets them.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    public class ClusteringOption
    {
        public bool ChunkedLoading { get; set; }

        public int MaxClusterRadius { get; set; }

        public bool SpiderfyOnMaxZoom { get; set; }

        public bool ZoomToBoundsOnClick { get; set; } = true;
    }
}
