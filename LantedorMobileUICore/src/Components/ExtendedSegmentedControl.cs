/*
 * Declares empty subclasses of the segmented-control plugin's control and of its option type,
 * adding no members to either.
 */
using Plugin.Segmented.Control;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedSegmentedControl: SegmentedControl
    {
        public ExtendedSegmentedControl()
        {
        }
    }

    public class GenSegmentedControlOption : SegmentedControlOption
    {
        public GenSegmentedControlOption()
        {
        }
    }
}
