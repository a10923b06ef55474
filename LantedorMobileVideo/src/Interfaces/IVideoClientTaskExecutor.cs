/*
 * Exposes a settable task synchronizer for a video client task executor.
 */
using Lantedor.Mobile.Video.VideoClientImplementations;

namespace Lantedor.Mobile.Video.Interfaces {
    internal interface IVideoClientTaskExecutor {
        IVideoClientTaskSynchronizer VideoClientTaskSynchronizer { get; set; }
    }
}
