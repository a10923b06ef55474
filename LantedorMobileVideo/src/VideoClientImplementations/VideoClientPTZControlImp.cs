/*
 * Forwards pan, tilt, zoom, focus, iris and go-to-preset requests to the current VideoClient. Each
 * public method wraps a private worker in ExecuteVideoClientTaskAsync. A PTZCommand value becomes
 * a gateway command object with a fixed speed of 50, and the sign or enum operation sets the
 * direction. Every worker awaits the matching VideoClient call, traces success under
 * "Performance", and catches any exception, which it traces under "Debug" through TracePtzError.
 * Because failures are swallowed, the task a caller awaits finishes without an error even when the
 * camera call fails.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Video.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// Keeps no PTZ state of its own and relies on the VideoClient held by VideoClientImpBase.
    /// </summary>
    internal class VideoClientPTZControlImp : VideoClientImpBase, IVideoClientPTZControlImp
    {
        #region Constructors

        public VideoClientPTZControlImp(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        #endregion

        #region IVideoClientPtzControlImp Implementation

        public async Task GoToPreset(int number)
        {
            // Passes a lambda, so ExecuteVideoClientTaskAsync decides when InternalGoToPreset
            // starts.
            await ExecuteVideoClientTaskAsync(() => InternalGoToPreset(number));
        }

        public async Task HandlePTZCommand(PTZCommand ptzCommand)
        {
            await ExecuteVideoClientTaskAsync(() => InternalHandlePTZCommand(ptzCommand));
        }

        #endregion

        #region Private Implementation

        /// <summary>
        /// The preset number goes to the client unchanged, with no range check here.
        /// </summary>
        private async Task InternalGoToPreset(int number)
        {
            try
            {
                // If VideoClient is null, the awaited value is null and the resulting
                // NullReferenceException lands in the catch below, like any other failure.
                await VideoClient?.ControlPtzGoToPresetAsync(number);

                // The trace is reached only after the awaited call returns without an exception.
                Application.Current.Trace("Performance", $"Executed PTZ go to preset {number}", $"Camera: {VideoClient?.CameraId})", this);
            }
            catch (Exception e)
            {
                TracePtzError(e);
            }
        }

        private async Task InternalHandlePTZCommand(PTZCommand ptzCommand)
        {
            // Has no default branch, so any PTZCommand value not listed is ignored and the task
            // completes with nothing sent.
            switch (ptzCommand)
            {
                case PTZCommand.PanLeft:
                    // Pan is the first argument and tilt the second, and the sign gives the
                    // direction. PanLeft sends (-50, 0) and PanRight sends (50, 0).
                    await PanTilt(new Media.Gateway.Client.Common.PanTiltPtzCommand(-50, 0));
                    break;
                case PTZCommand.PanRight:
                    await PanTilt(new Media.Gateway.Client.Common.PanTiltPtzCommand(50, 0));
                    break;
                case PTZCommand.CloseIris:
                    await Iris(new Media.Gateway.Client.Common.IrisPtzCommand(Media.Gateway.Client.Common.IrisPtzCommand.IrisOperation.Decrement, 50));
                    break;
                case PTZCommand.FocusFar:
                    await Focus(new Media.Gateway.Client.Common.FocusPtzCommand(Media.Gateway.Client.Common.FocusPtzCommand.FocusDistance.Far, 50));
                    break;
                case PTZCommand.FocusNear:
                    await Focus(new Media.Gateway.Client.Common.FocusPtzCommand(Media.Gateway.Client.Common.FocusPtzCommand.FocusDistance.Near, 50));
                    break;
                case PTZCommand.OpenIris:
                    await Iris(new Media.Gateway.Client.Common.IrisPtzCommand(Media.Gateway.Client.Common.IrisPtzCommand.IrisOperation.Increment, 50));
                    break;
                case PTZCommand.StopFocus:
                    // The Stop cases pass commands built with the parameterless constructor
                    // instead of a speed or direction.
                    await Focus(new Media.Gateway.Client.Common.FocusPtzCommand());
                    break;
                case PTZCommand.StopIris:
                    await Iris(new Media.Gateway.Client.Common.IrisPtzCommand());
                    break;
                case PTZCommand.StopPanTilt:
                    await PanTilt(new Media.Gateway.Client.Common.PanTiltPtzCommand());
                    break;
                case PTZCommand.StopZoom:
                    await Zoom(new Media.Gateway.Client.Common.ZoomPtzCommand());
                    break;
                case PTZCommand.TiltUp:
                    // Tilt uses the second argument, so TiltUp sends (0, 50) and TiltDown sends
                    // (0, -50).
                    await PanTilt(new Media.Gateway.Client.Common.PanTiltPtzCommand(0, 50));
                    break;
                case PTZCommand.TiltDown:
                    await PanTilt(new Media.Gateway.Client.Common.PanTiltPtzCommand(0, -50));
                    break;
                case PTZCommand.ZoomIn:
                    // Zoom direction comes from the sign alone: ZoomIn sends 50 and ZoomOut sends
                    // -50.
                    await Zoom(new Media.Gateway.Client.Common.ZoomPtzCommand(50));
                    break;
                case PTZCommand.ZoomOut:
                    await Zoom(new Media.Gateway.Client.Common.ZoomPtzCommand(-50));
                    break;
            }
        }

        private async Task Focus(Media.Gateway.Client.Interfaces.IFocusPtzCommand focusCmd)
        {
            try
            {
                // Focus, Iris, PanTilt and Zoom share one pattern: await the client call, trace
                // the values sent on success, and pass any exception to TracePtzError.
                await VideoClient?.ControlPtzFocusAsync(focusCmd);

                // Null-conditional reads keep the trace text from throwing if the command or
                // client is null.
                Application.Current.Trace("Performance", "Executed PTZ focus", 
                    $"Camera: {VideoClient?.CameraId} {System.Environment.NewLine}" +
                    $"Speed: {focusCmd?.Speed}, Distance: {focusCmd?.Distance}", this);
            }
            catch (Exception e)
            {
                TracePtzError(e);
            }
        }

        private async Task Iris(Media.Gateway.Client.Interfaces.IIrisPtzCommand irisCmd)
        {
            try
            {
                await VideoClient?.ControlPtzIrisAsync(irisCmd);

                Application.Current.Trace("Performance", "Executed PTZ iris",
                    $"Camera: {VideoClient?.CameraId} {System.Environment.NewLine}" +
                    $"Speed: {irisCmd?.Speed}, Operation: {irisCmd?.Operation}", this);
            }
            catch (Exception e)
            {
                TracePtzError(e);
            }
        }

        private async Task PanTilt(Media.Gateway.Client.Interfaces.IPanTiltPtzCommand panTilt)
        {
            try
            {
                await VideoClient?.ControlPtzPanTiltAsync(panTilt);

                Application.Current.Trace("Performance", "Moved PTZ", 
                    $"Camera: {VideoClient?.CameraId} {System.Environment.NewLine}" +
                    $"Pan: {panTilt?.Pan}{System.Environment.NewLine}" +
                    $"Tilt: {panTilt?.Tilt}", this);
            }
            catch (Exception e)
            {
                TracePtzError(e);
            }
        }

        private async Task Zoom(Media.Gateway.Client.Interfaces.IZoomPtzCommand zoom)
        {
            try
            {
                await VideoClient?.ControlPtzZoomAsync(zoom);

                Application.Current.Trace("Performance", $"Zoomed PTZ to {zoom?.Zoom}", $"Camera: {VideoClient?.CameraId}", this);
            }
            catch (Exception e)
            {
                TracePtzError(e);
            }
        }

        /// <summary>
        /// Sends every failure to the "Debug" category together with the exception object, so the
        /// camera id and the cause are recorded in one trace.
        /// </summary>
        private void TracePtzError(Exception e)
        {
            Application.Current.Trace("Debug", $"An exception occurred while controlling PTZ for camera {VideoClient?.CameraId}", e, this);
        }

        #endregion
    }
}
