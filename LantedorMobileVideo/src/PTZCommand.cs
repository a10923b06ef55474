/*
 * PTZ commands: each motion (pan-tilt, zoom, focus, iris) has members for its directions plus one
 * Stop member that ends it.
 */
namespace Lantedor.Mobile.Video {
    /// <summary>
    /// Represents PTZ command
    /// </summary>
    public enum PTZCommand {
        StopPanTilt,
        TiltUp,
        TiltDown,
        PanLeft,
        PanRight,
        ZoomIn,
        ZoomOut,
        StopZoom,
        FocusNear,
        FocusFar,
        StopFocus,
        CloseIris,
        OpenIris,
        StopIris
    }
}
