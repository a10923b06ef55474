/*
 * Camera event categories used for filtering; only Bookmarks carries a Privilege attribute.
 */
using Lantedor.Workspace.Attributes;

namespace Lantedor.Mobile.Video {
    /// <summary>
    /// CameraEvent type filter
    /// </summary>
    public enum CameraEventTypeFilter {
        [Privilege("{8507bc2c-eee9-45f1-a4c6-ad57ce96aa28}")]
        Bookmarks,
        Motion,
        Recording,
        Analytics,
        FileDeleted
    }
}
