using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    /// <summary>
    /// The count of new incidents shown beside the incidents page in the menu.
    /// </summary>
    public interface IIncidentCountApiService : IPageCountProvider
    {
    }
}
