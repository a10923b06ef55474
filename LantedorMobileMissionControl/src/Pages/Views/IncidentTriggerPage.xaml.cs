/*
 * Scrolls the page so the comment editor stays usable while the on-screen keyboard opens, reacting
 * to focus, keyboard and scroll events. The constructor hooks handlers on the editor, the scroll
 * view and a keyboard service, and Destroy unhooks the same handlers. A flag set between the
 * keyboard's will-show and showed events lets the scroll handler snap the editor to the top during
 * that window.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Components;
using System;
using DependencyService = Xamarin.Forms.DependencyService;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentTriggerPage : ExtendedContentPage, IDestructible, Prism.Navigation.IDestructible
    {
        private IKeyboardService _keyboardService;
        /// <summary>
        /// True only between KeyboardWillShow and KeyboardShowed; OnScrolled acts only while it is
        /// set.
        /// </summary>
        private bool _adjustScrollViewer = false;

        public bool IsDestroyed { get; private set; }

        public IncidentTriggerPage()
        {
            InitializeComponent();

            CommentEditor.Focused += OnCommentEditorFocused;
            CommentEditor.Unfocused += OnCommentEditorUnfocused;

            // Kept in a field so Destroy can unsubscribe from the same service instance.
            _keyboardService = DependencyService.Get<IKeyboardService>();
            _keyboardService.KeyboardShowed += OnKeyboardShowed;
            _keyboardService.KeyboardWillShow += OnKeyboardWillShow;

            ScrollViewer.Scrolled += OnScrolled;
        }

        /// <summary>
        /// Once the user scrolls down (when keyboard is showing)
        /// the Editor should be the next highest element visible.
        /// </summary>
        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            if (_adjustScrollViewer && ScrollViewer.Y > CommentEditor.Y)
            {
                // The scroll is fired without awaiting and without animation, so the handler
                // returns at once.
                _ = ScrollViewer.ScrollToAsync(CommentEditor, ScrollToPosition.Start, false);
            }
        }

        private void OnKeyboardWillShow(object sender, EventArgs e) => _adjustScrollViewer = true;

        private void OnKeyboardShowed(object sender, EventArgs e) => _adjustScrollViewer = false;

        private void OnCommentEditorFocused(object sender, FocusEventArgs e)
        {
            // Targets the label above the editor, so the caption stays in view as well.
            _ = ScrollViewer.ScrollToAsync(CommentLabel, ScrollToPosition.MakeVisible, false);
        }

        private void OnCommentEditorUnfocused(object sender, FocusEventArgs e)
        {
            // Losing focus returns the view to the start of the trigger table.
            _ = ScrollViewer.ScrollToAsync(TriggerTableView, ScrollToPosition.Start, false);
        }

        #region IDestructible

        /// <summary>
        /// Cleans events handlers to prevent memory leaks
        /// </summary>
        public void Destroy()
        {
            // The finally marks the page destroyed even if an unsubscribe throws.
            try
            {
                CommentEditor.Focused -= OnCommentEditorFocused;
                CommentEditor.Unfocused -= OnCommentEditorUnfocused;
                ScrollViewer.Scrolled -= OnScrolled;
                _keyboardService.KeyboardShowed -= OnKeyboardShowed;
                _keyboardService.KeyboardWillShow -= OnKeyboardWillShow;
            }
            finally
            {
                IsDestroyed = true;
            }
        }

        #endregion
    }
}
