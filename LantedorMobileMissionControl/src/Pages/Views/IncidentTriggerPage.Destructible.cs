using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    /// <summary>
    /// An incident trigger page.
    /// </summary>
    public partial class IncidentTriggerPage : ExtendedContentPage, IDestructible
    {
    }
}
