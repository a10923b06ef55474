/*
 * Internal marker contract: a clustering flag, an enlarge-on-select flag and icon options.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal interface IMarkerMapObject
    {
        bool Clusterable { get; }

        bool EnlargeWhenSelected { get; }

        MarkerIconOptions Icon { get; }
    }
}
