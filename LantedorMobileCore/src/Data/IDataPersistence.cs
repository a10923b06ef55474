using System;

namespace Lantedor.Mobile.Core.Data
{
    /// <summary>
    /// Defines the contract for a service that allows transient storage to be saved and retrieved.
    /// </summary>
    public interface IDataPersistence
    {
        /// <summary>
        /// Values are stored and loaded by Guid.
        /// </summary>
        void Save<T>(Guid id, T value);

        /// <summary>
        /// Returns defaultValue when nothing is stored for id.
        /// </summary>
        T Load<T>(Guid id, T defaultValue);
    }
}
