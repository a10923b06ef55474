using System.ComponentModel;
using Lantedor.Mobile.Core.Navigation;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Marks the view models of the app (see <see cref="ViewModelBase"/>): they report their
    /// changes, follow navigation and the app's sleep, and can be destroyed.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged, IDestructible, INavigationAware, ISuspendAware
    {
    }
}
