/*
 * Adds swipe-row behaviour to the door widget: when a pan gesture ends, or when a MultiDoorsWidget
 * sends its menu-opened message, the row's gesture grid animates back to the default pan X and Y
 * values over 100 ms with a sine ease-in. The constructor loads the XAML layout first, then hooks
 * the pan-completed callback and the message subscription.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.AccessControl.Components.Widgets.Messages;
using Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels;
using Lantedor.Mobile.AccessControl.Pages.Messages;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core;
using Lantedor.Mobile.UI.Core.Resources;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Model.DataStructures;
using Xamarin.Forms;

namespace Lantedor.Mobile.AccessControl.Components.Widgets.Views
{
    /// <summary>
    /// Widget that shows door item view used for door management in Mobile ACM.
    /// </summary>
    [AttachedViewModel(typeof(DoorWidgetViewModel))]
    public partial class DoorWidget : Widget
    {
        /// <inheritdoc />
        public DoorWidget()
        {
            InitializeComponent();
            // Registers OnPanCompleted as the action run when a pan finishes, which snaps the row
            // back.
            PanCompletedAction = OnPanCompleted;

            // Subscribes this widget to MenuOpenedMessage from any MultiDoorsWidget; OnMenuOpened
            // ignores which sender it was.
            MessagingCenter.Subscribe<MultiDoorsWidget>(this, MultiDoorsWidget.MenuOpenedMessage, OnMenuOpened);
        }

        /// <inheritdoc />
        protected override IFormattingSource FormattingSource => FormattingSource.RowCurrentRow;

        private void OnPanCompleted(object sender, EventArgs e)
        {
            // The 100 passed to TranslateTo is the animation length in milliseconds, the same as
            // in OnMenuOpened.
            View.TranslateGestureCommandGrid.TranslateTo(PanXProperty.DefaultValue, PanYProperty.DefaultValue, 100, Easing.SinIn);
        }

        private Task OnMenuOpened(MultiDoorsWidget _)
        {
            // Moves the grid only when gestures are enabled, so a row that cannot be swiped is
            // left alone when a menu opens.
            if (IsGestureEnabled)
            {
                View.TranslateGestureCommandGrid.TranslateTo(PanXProperty.DefaultValue, PanYProperty.DefaultValue, 100,
                                        Easing.SinIn);
            }

            // TranslateTo is not awaited, so the handler returns at once while the animation keeps
            // running.
            return Task.CompletedTask;
        }
    }
}
