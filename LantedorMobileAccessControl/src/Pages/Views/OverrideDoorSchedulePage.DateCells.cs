/*
 * The override schedule page keeps its start and end date-time cells in these private fields so
 * that the other members of this partial class can share them.
 */
using Lantedor.Mobile.AccessControl.Pages.ViewModels;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Extended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AccessControl.Pages.Views
{
    /// <summary>
    /// An ExtendedContentPage to override a door schedule.
    /// </summary>
    public partial class OverrideDoorSchedulePage : ExtendedContentPage
    {
        private ExtendedDateTimeCell _startDate;
        private ExtendedDateTimeCell _endDate;
    }
}
