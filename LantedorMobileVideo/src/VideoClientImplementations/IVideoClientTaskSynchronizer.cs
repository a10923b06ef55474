namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Synchronises video client tasks to avoid conflict due to race condition.
    /// </summary>
    internal interface IVideoClientTaskSynchronizer : IDisposable
    {
        /// <summary>
        /// Occurs when video client task exception is thrown.
        /// </summary>
        event EventHandler<Exception> VideoClientTaskExceptionThrown;

        /// <summary>
        /// Executes the given video client task asynchronously.
        /// </summary>
        /// <param name="videoClientTask">The task to execute.</param>
        Task ExecuteAsync(Func<Task> videoClientTask);
    }
}
