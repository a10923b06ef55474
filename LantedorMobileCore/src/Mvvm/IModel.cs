using System;
using System.ComponentModel;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Pause and Resume follow the owning view model; RaiseAllProperties runs before it becomes
    /// active again.
    /// </summary>
    public interface IModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Called when the model should pause tasks like timers,
        /// because the ViewModel that owns it is being hidden.
        /// </summary>
        void Pause();

        /// <summary>
        /// Called when the model should raise all its properties, and perform
        /// any actions needed to clean itself up for becoming active again.
        /// </summary>
        void RaiseAllProperties();

        /// <summary>
        /// Called when the model should resume tasks when the ViewModel that
        /// owns it resumes its activity.
        /// </summary>
        void Resume();
    }
}
