/*
 * Disposable controller that receives a video feed and can stop and restart controlling it.
 */
using System;

namespace Lantedor.Mobile.Video.Interfaces {
    internal interface IVideoFeedController : IDisposable {
        void SetVideoFeed(IVideoFeed videoFeed);
        void StopControlling();
        void RestartControlling();
    }
}
