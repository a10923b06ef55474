/*
 * A video page that waits for its view model to report navigation complete, then builds a
 * player-controls view and places it in a content presenter. Setting the binding context
 * subscribes, the event builds the controls once and unsubscribes. Separately, a snapshot grid
 * fades in and out whenever it becomes visible.
 */
using System;
using System.ComponentModel;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Controls.Views;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.Video.Pages.Views
{
    /// <summary>
    /// This class provides the page that shows video.
    /// </summary>
    [AttachedViewModel(typeof(VideoPlayerPageViewModel))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPlayerPage : ExtendedContentPage
    {
        #region Constructors
        /// <summary>
        /// Initialiaze a new instance of VideoPlayerPage
        /// </summary>
        public VideoPlayerPage()
        {
            // InitializeComponent creates the XAML-named fields such as
            // _playerControlContentPresenter and _gridSnapshotAnimation, which the handlers below
            // use.
            InitializeComponent();
        }
        #endregion

        #region Public Overridden

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is VideoPlayerPageViewModel viewModel)
            {
                // Subscribing here defers building the controls until the view model raises
                // NavigationComplete.
                viewModel.NavigationComplete += BuildVideoControls;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Builds video control.
        /// </summary>
        private void BuildVideoControls(object sender, EventArgs e)
        {
            if (BindingContext is VideoPlayerPageViewModel viewModel)
            {
                // Unsubscribing first makes the build run once per subscription, so a later
                // NavigationComplete does not replace the controls.
                viewModel.NavigationComplete -= BuildVideoControls;

                // Create player views.
                VideoPlayerControls playerControl = new VideoPlayerControls();

                ViewModelHelper.SetAutowireViewModel(playerControl, true);
                // Autowiring plus this binding ties the control's view model to the PlayerControls
                // property, named through nameof so a rename stays in sync.
                ViewModelHelper.SetViewModelBinding(playerControl, new ViewModelBinding { PropertyName = nameof(VideoPlayerPageViewModel.PlayerControls), BindingContext = ctl });

                _playerControlContentPresenter.Content = playerControl;
            }
        }

        /// <summary>
        /// Handler function for the OnGridSnapshotAnimationPropertyChanged 
        /// </summary>
        private async void OnGridSnapshotAnimationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Acts only when IsVisible changes to true; resetting it to false below raises
                // this handler again but fails this check.
                if (e.PropertyName == nameof(ExtendedGrid.IsVisible) && _gridSnapshotAnimation.IsVisible)
                {
                    // Fades to 0.75 opacity over 500 ms, then to 0 over 500 ms more, about one
                    // second in total, before hiding.
                    await  _gridSnapshotAnimation.FadeTo(0.75, 500, Easing.SpringIn);
                    await _gridSnapshotAnimation.FadeTo(0.0, 500, Easing.SpringOut);
                    _gridSnapshotAnimation.IsVisible = false;
                }
            }
            catch (Exception exp)
            {
                // Because the handler is async void, this catch keeps animation failures from
                // escaping and logs them instead.
                Application.Current.Trace("An error has occurred", exp, this);
            }
        }

        #endregion
    }
}
