/*
 * Animates the login page into view. Once the page has a real height, the logo section slides up
 * to sit LogoTopMargin from the top. The login controls then fade in, and if the view model asked
 * for it, the first empty field gets focus. The view model's AnimationEffect sets the timing, and
 * ShouldAutoFocus is subscribed when the binding context changes and removed when the page
 * disappears.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Application.Pages.Login.ViewModels;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Helpers;

using Lantedor.Resources;

using Lantedor.Sdk.Rest.Client.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Device = Xamarin.Forms.Device;

namespace Lantedor.Mobile.Application.Pages.Login.Views
{
    public partial class LoginPage : ModalContentPage
    {
        private const double LogoTopMargin = 100;
        private Timer _initialTimer;
        private double _translation;

        /// <summary>
        /// Falls back to None when the binding context is not a LoginPageViewModel, in which case
        /// Initialize starts no animation.
        /// </summary>
        private LoginPageViewModel.AnimationBehavior AnimationEffect => (BindingContext as LoginPageViewModel)?.AnimationEffect ?? LoginPageViewModel.AnimationBehavior.None;

        public LoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on a thread-pool thread, which is why StartInitialShow marshals its work to the
        /// main thread. The timer is disposed and cleared after its single tick.
        /// </summary>
        private void InitialDelayTick(object state)
        {
            _initialTimer.Dispose();
            _initialTimer = null;
            StartInitialShow();
        }

        private void StartInitialShow()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Full slides for 500 ms, and every other behaviour that reaches this point slides
                // for 300 ms.
                var animationEffect = AnimationEffect == LoginPageViewModel.AnimationBehavior.Full ? 500 : 300;   
                AnimationHelper.TranslateTo(_logoSection, 0, -1 * _translation, (uint)animationEffect, b => OnSlideUpCompleted());
            });
        }

        private void InitializeLogoAnimationTranslation()
        {
            // Example: a page height of 800 and a logo height of 100 give 400 - 50 - 100 = 250, so
            // the logo is moved to a Y offset of -250.
            _translation = Height / 2 - _logoSection.Height / 2 - LogoTopMargin;
        }

        private void Initialize()
        {
            InitializeLogoAnimationTranslation();

            // With None, neither branch runs, so no slide starts and OnSlideUpCompleted is never
            // called.
            if (this.AnimationEffect == LoginPageViewModel.AnimationBehavior.Full)
            {
                // The due time is 300 ms and the period is Infinite, so the callback fires exactly
                // once.
                _initialTimer = new Timer(InitialDelayTick, null, 300, Timeout.Infinite);
            }
            else if (this.AnimationEffect != LoginPageViewModel.AnimationBehavior.None)
            {
                this.StartInitialShow();
            }
        }

        private async Task AskForCloseAsync()
        {
            try
            {
                bool exit = await DisplayAlert(ResourcesProvider.GetString("STR_EXIT"), ResourcesProvider.GetString("STR_CLOSE_CONFIRMATION"),
                                               ResourcesProvider.GetString("STR_OK"), ResourcesProvider.GetString("STR_CANCEL"));
                if (exit)
                {
                    MessagingCenter.Send(this, "AppCloseRequest");
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred", ex, this);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            LoginPageViewModel vm;
            if ((vm = (BindingContext as LoginPageViewModel)) != null)
            {
                vm.ShouldAutoFocus += OnShouldAutoFocus;
            }
        }

        private void OnShouldAutoFocus(object o, LoginEventArgs eventArgs)
        {
            _delayDirectoryFocus = eventArgs.ShouldFocus;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            LoginPageViewModel vm;
            if ((vm = (BindingContext as LoginPageViewModel)) != null)
            {
                vm.ShouldAutoFocus -= OnShouldAutoFocus;
            }
        }

        private bool _delayDirectoryFocus;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Before the first layout the height is still negative, so the translation cannot be
            // computed yet and Initialize waits for the first size change.
            if (Height < 0)
            {
                SizeChanged += OnSizeChanged;
                return;
            }

            Initialize();
        }

        private void OnSizeChanged(object sender, EventArgs eventArgs)
        {
            SizeChanged -= OnSizeChanged;
            Initialize();
        }

        private void OnSlideUpCompleted()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Opacity is set to 0 before the controls become visible, so the fade starts from
                // fully transparent.
                _loginControls.Opacity = 0;
                _loginControls.IsVisible = true;
                AnimationHelper.FadeTo(_loginControls, 1, 300);

                if (_delayDirectoryFocus)
                {
                    // Focuses the first empty field in the order directory, username, password. If
                    // all three already have text, no field gets focus.
                    if (string.IsNullOrEmpty(_directoryEntry.Text))
                        _directoryEntry.Focus();
                    else if (string.IsNullOrEmpty(_usernameEntry.Text))
                        _usernameEntry.Focus();
                    else if (string.IsNullOrEmpty(_passwordEntry.Text))
                        _passwordEntry.Focus();

                }
            });
        }

        private byte _backCount;
        protected override bool OnBackButtonPressed()
        {
            // Example: the first press only counts, and the second shows the close prompt and
            // resets the count to 0, so the byte never goes past 2. Every press returns true and
            // is reported as handled, so the default back navigation never runs.
            this._backCount++;
            if (this._backCount == 2)
            {
                this.AskForCloseAsync().OnException(e => Xamarin.Forms.Application.Current.Trace(@"Error", @"Error while AskForCloseAsync from OnBackButtonPressed", e)).FireAndForget();
                this._backCount = 0;
            }
            return true;
        }
    }
}
