using System;
using System.ComponentModel;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Interfaces.Models {
    /// <summary>
    /// PTZ control model definition.
    /// </summary>
    /// <seealso cref="IModel" />
    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IDisposable" />
    /// <seealso cref="IPTZControl" />
    /// <seealso cref="IPTZSupport" />
    public interface IPtzControlModel : IModel, INotifyPropertyChanged, IDisposable, IPTZControl, IPTZSupport {
        /// <summary>
        /// Gets a boolean indicating if the user can use this PTZ control.
        /// </summary>
        bool CanUsePtz { get; }

        /// <summary>
        /// Sets the PTZ able.
        /// </summary>
        void SetPTZControllable (IPTZControl ptzControl);

        /// <summary>
        /// Sets the PTZ support.
        /// </summary>
        /// <param name="ptzSupport">The PTZ support.</param>
        void SetPTZSupport (IPTZSupport ptzSupport);
    }
}
