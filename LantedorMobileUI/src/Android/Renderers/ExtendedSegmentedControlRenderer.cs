/*
 * Android renderer that adds nothing to the segmented-control plugin's renderer; it only passes
 * the Android context to the base constructor.
 */
using Android.Content;
using Plugin.Segmented.Control.Droid;

namespace Lantedor.Mobile.UI.Android.Renderers
{
    /// <inheritdoc />
    public class ExtendedSegmentedControlRenderer : SegmentedControlRenderer
    {
        #region Constructors

        public ExtendedSegmentedControlRenderer(Context context) : base(context)
        {
        }

        #endregion
    }
}
