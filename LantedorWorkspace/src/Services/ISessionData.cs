using System;

namespace Lantedor.Workspace.Services
{
    /// <summary>
    /// Values kept for the time the user is signed on, by id.
    /// </summary>
    public interface ISessionData
    {
        /// <summary>
        /// The value saved under the id, or <paramref name="defaultValue"/> when none is.
        /// </summary>
        T Load<T>(Guid id, T defaultValue);

        void Save<T>(Guid id, T value);
    }
}
