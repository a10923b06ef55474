/*
 * Disposable video client implementation with a settable video feed context id.
 */
using System;

namespace Lantedor.Mobile.Video.Interfaces {
    internal interface IVideoClientImp : IDisposable {
        Guid VideoFeedContextId { get; set; }
    }
}
