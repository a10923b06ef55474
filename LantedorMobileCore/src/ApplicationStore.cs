namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// See https://github.com/PrismLibrary/Prism/issues/1593
    /// </summary>
    public class ApplicationStore : Prism.AppModel.ApplicationStore, IApplicationStore
	{
	}
}
