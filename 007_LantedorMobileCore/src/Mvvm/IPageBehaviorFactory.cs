namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Adds the behaviors of the app's pages; see <see cref="PageBehaviorFactory"/>.
    /// </summary>
    public interface IPageBehaviorFactory : Prism.Behaviors.IPageBehaviorFactory
    {
    }
}
