using System.ComponentModel;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Marks the view models of the app (see <see cref="ViewModelBase"/>): they report their
    /// changes and can be destroyed.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged, IDestructible
    {
    }
}
