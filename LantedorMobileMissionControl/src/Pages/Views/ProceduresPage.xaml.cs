/*
 * Keeps a comment editor in view while the on-screen keyboard opens. Focus changes on the editor
 * scroll it to the start of the scroll viewer. Between KeyboardWillShow and KeyboardShowed, scroll
 * events snap the viewer back to the editor. A choice button draws attention to a required-comment
 * label, and the view model gets the back button first.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Components;
using System;
using DependencyService = Xamarin.Forms.DependencyService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProceduresPage : ExtendedContentPage, Prism.Navigation.IDestructible
    {
        private IKeyboardService _keyboardService;
        /// <summary>
        /// True only between KeyboardWillShow and KeyboardShowed; OnScrolled acts on scroll events
        /// only while it is set.
        /// </summary>
        private bool _adjustScrollViewer;

        public ProceduresPage()
        {
            InitializeComponent();

            CommentEditor.Focused += OnCommentEditorFocused;
            // Unfocus shares the focus handler, so the editor is scrolled to the start both when
            // it gains and when it loses focus.
            CommentEditor.Unfocused += OnCommentEditorFocused;

            // Resolved from the Xamarin.Forms DependencyService; Destroy detaches the two keyboard
            // handlers wired here.
            _keyboardService = DependencyService.Get<IKeyboardService>();
            _keyboardService.KeyboardShowed += OnKeyboardShowed;
            _keyboardService.KeyboardWillShow += OnKeyboardWillShow;
            scrollViewer.Scrolled += OnScrolled;
        }

        private async void OnScrolled(object sender, ScrolledEventArgs e)
        {
            // On Android 10, scrolling to CommentEditor moves scrollViewer too far making the 
            // proceduresPage a bit off. This adjustment comes to correct this problem.
            if (_adjustScrollViewer && scrollViewer.Y > CommentEditor.Y)
                await scrollViewer.ScrollToAsync(CommentEditor, ScrollToPosition.Start, false);
        }

        private void OnKeyboardWillShow(object sender, EventArgs e)
        {
            _adjustScrollViewer = true;
        }

        private void OnKeyboardShowed(object sender, EventArgs e)
        {
            _adjustScrollViewer = false;
        }

        private async void OnCommentEditorFocused(object sender, FocusEventArgs e)
        {
            await scrollViewer.ScrollToAsync(CommentEditor, ScrollToPosition.Start, false);
        }

        private async void OnChoiceButtonPressed(object sender, EventArgs e)
        {
            // The comment area is centred first so that the blinking label is on screen.
            if (requiredCommentLabel.IsVisible)
            {
                await scrollViewer.ScrollToAsync(_commentStackLayout, ScrollToPosition.Center, false);
                await Windows.Controls.Helpers.AnimationHelper.Blink(requiredCommentLabel, 2, 250u, 250);
            }
        }

        /// <summary>
        /// The keyboard service outlives the page, so its handlers are removed once the page is
        /// closed.
        /// </summary>
        public void Destroy()
        {
            _keyboardService.KeyboardShowed -= OnKeyboardShowed;
            _keyboardService.KeyboardWillShow -= OnKeyboardWillShow;
        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelBase vm)
            {
                // True means the view model handled the press, so the page skips its default back
                // handling.
                var handled = vm.OnAndroidBackButtonPressed();

                if (handled)
                {
                    return true;
                }
            }

            return base.OnBackButtonPressed();
        }
    }
}
