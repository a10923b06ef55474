namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    using Lantedor.Mobile.AutoVu.Common;
    using Lantedor.Mobile.AutoVu.Pages.ViewModels;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Logging;
    using Lantedor.Mobile.Interfaces;
    using Lantedor.Mobile.UI.Core.Components;
    using Lantedor.Mobile.Windows.Controls;
    using Prism.Events;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Page used to show hits details.
    /// </summary>
    public partial class HitDetailsPage : ExtendedContentPage
    {
    }
}
