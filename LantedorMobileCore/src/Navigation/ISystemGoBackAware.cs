namespace Lantedor.Mobile.Core.Navigation
{
    /// <summary>
    /// This interface is used to determine if we can parametrize the backbutton on the Navigation page
    /// </summary>
    public interface ISystemGoBackAware
    {
        /// <summary>
        /// This is used to retrieve the global parameters for the system go back
        /// </summary>
        /// <returns></returns>
        NavigationParameters GetSystemGoBackParameters();
    }
}
