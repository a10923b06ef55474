namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Marks the view models of the app (see <see cref="ViewModelBase"/>).
    /// </summary>
    public interface IViewModel
    {
    }
}
