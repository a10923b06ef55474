namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Platform services of Xamarin.Forms; see <see cref="DependencyService"/>.
    /// </summary>
    public interface IDependencyService : Prism.Services.IDependencyService
    {
    }
}
