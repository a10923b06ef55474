/*
 * Plays a brief flash whenever the snapshot overlay grid becomes visible, by watching that grid's
 * property changes. The overlay fades to 0.75 opacity and back to 0, then hides itself, and a flag
 * stops overlapping runs.
 */
using System;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Pages.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages.Views
{
    /// <summary>
    /// MultiVideoPlayerPage page
    /// </summary>
    [AttachedViewModel(typeof(MultiVideoPlayerPageViewModel))]
    public partial class MultiVideoPlayerPage
    {
        /// <summary>
        /// Set before the first await and cleared after the second, so IsVisible changes during the
        /// roughly 1000 ms fade are ignored.
        /// </summary>
        bool _snapshotAnimationIsProgress;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MultiVideoPlayerPage()
        {
            InitializeComponent();
        }

        async void OnGridSnapshotAnimationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(_gridSnapshotAnimation.IsVisible))
                {
                    if (_gridSnapshotAnimation.IsVisible && !_snapshotAnimationIsProgress)
                    {
                        _snapshotAnimationIsProgress = true;

                        await _gridSnapshotAnimation.FadeTo(0.75, 500, Easing.SpringIn);
                        await _gridSnapshotAnimation.FadeTo(0, 500, Easing.SpringOut);

                        _snapshotAnimationIsProgress = false;
                        // Hiding the grid raises this handler again, but IsVisible is then false,
                        // so nothing runs.
                        _gridSnapshotAnimation.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Being async void, the handler has no caller to receive exceptions, so they are
                // traced here.
                Application.Current.Trace("An error has occurred", ex, this, nameof(OnGridSnapshotAnimationPropertyChanged));
            }
        }
    }
}
