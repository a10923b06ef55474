namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    using Lantedor.Mobile.AutoVu.Common;
    using Lantedor.Mobile.AutoVu.Common.Extensions;
    using Lantedor.Mobile.AutoVu.Pages.ViewModels;
    using Lantedor.Mobile.AutoVu.Pages.Views.Cells;
    using Lantedor.Mobile.AutoVu.Pages.Views.ViewExtensions;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Logging;
    using Lantedor.Mobile.Core.Status;
    using Lantedor.Mobile.Core.Status.Platforms;
    using Lantedor.Mobile.Core.Tools;
    using Lantedor.Mobile.Interfaces;
    using Lantedor.Mobile.UI.Core.Components;
    using Lantedor.Mobile.UI.Core.ViewModels;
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
