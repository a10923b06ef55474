using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Interfaces.ViewModels {
    /// <summary>
    /// Represent a PTZ control.
    /// </summary>
    public interface IPtzControlViewModel : IViewModel {
        /// <summary>
        /// Gets a boolean indicating if the user can use this PTZ control.
        /// </summary>
        bool CanUsePtz { get; }

        /// <summary>
        /// Gets a boolean indicating that only focus and iris are supported.
        /// </summary>
        bool CanOnlyFocusAndIris { get; }

        /// <summary>
        /// Gets or sets a boolean indicating if the view should be displayed.
        /// </summary>
        bool Show { get; set; }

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
