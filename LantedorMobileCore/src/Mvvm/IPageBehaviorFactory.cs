namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Adds the behaviors of the app's pages; see <see cref="PageBehaviorFactory"/>.
    /// </summary>
    public interface IPageBehaviorFactory : Prism.Behaviors.IPageBehaviorFactory
    {
        /// <summary>
        /// Adds the behaviors of a navigation page that navigation did not make.
        /// </summary>
        void ApplyNavigationPageBehaviors(Xamarin.Forms.NavigationPage page);
    }
}
