using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// The part of a video feed that plays live, pauses, resumes and seeks.
    /// </summary>
    internal interface IVideoClientTimeControlImp : IVideoClientImp, IVideoClientTaskExecutor, IVideoTimeControl
    {
    }
}
