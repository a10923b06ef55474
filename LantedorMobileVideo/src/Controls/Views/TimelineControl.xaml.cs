using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Controls.Views
{
    /// <summary>
    /// Based on custom view to visualize a timeline.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [AttachedViewModel(typeof(TimelineControlViewModel))]
    public partial class TimelineControl : ExtendedContentView, IDestructible
    {
        /// <inheritdoc />
        public bool IsDestroyed { get; private set; }

        public TimelineControl()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        public void Destroy()
        {
            try
            {
                // Only the view model bound when Destroy runs is unhooked from NeedsRedraw.
                if (BindingContext is TimelineControlViewModel viewModel)
                    viewModel.NeedsRedraw -= OnViewModelNeedsRedraw;
            }
            finally
            {
                // Set in finally so the control counts as destroyed even if unhooking the view
                // model throws.
                IsDestroyed = true;
            }
        }

        /// <summary>
        /// Called when the control binding context has been changed.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is TimelineControlViewModel viewModel)
            {
                viewModel.NeedsRedraw += OnViewModelNeedsRedraw;
            }
        }

        /// <summary>
        /// Called when the view model need to invalidate the canvas surface to repaint.
        /// </summary>
        private void OnViewModelNeedsRedraw(object sender, EventArgs e)
        {
            // NeedsRedraw can be raised from any thread, so the invalidation is posted to the main
            // thread, where the canvas surface repaints.
            Device.BeginInvokeOnMainThread(_canvasView.InvalidateSurface);
        }
    }
}
