/*
 * Decides what the Android back button does once MainActivity forwards it. An open popup gets the
 * press first. When the detail page has nothing left to pop, the app exits only on a second press
 * within two seconds: the first press shows a toast, and the exit stores the current time as
 * LastActive before ending the process. SetCancelNextBackExit lets other code make the next
 * root-level press do nothing.
 */
using System;

using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Prism;

using Rg.Plugins.Popup;

using Xamarin.Forms;

namespace Lantedor.SecurityCenterMobile.Android
{
    internal class AndroidApp : Common.App, IBackButtonExitApp
    {
        private readonly IToastMessageService _toastMessageService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        /// <summary>
        /// Set by the first root-level press and cleared by a delayed callback two seconds later.
        /// </summary>
        private bool _pressedBackOnce;
        /// <summary>
        /// When true, the next root-level press only clears this flag instead of starting the exit.
        /// </summary>
        private bool _cancelNextBackExit;

        public AndroidApp(MainActivity.AndroidInitializer androidInitializer)
            : base(androidInitializer)
        {
            // If the container is not an IContainerProvider, both services stay null.
            if (PrismApplicationBase.Current.Container is IContainerProvider container)
            {
                _toastMessageService = container.Resolve<IToastMessageService>();
                _persistentSettingsService = container.Resolve<IPersistentSettingsService>();
            }
        }

        /// <inheritdoc />
        public void DoBack(Action onBackPressedHandler)
        {
            if (!(MainPage is MasterDetailPage masterDetail))
            {
                return;
            }

            var navigation = (masterDetail.Detail as NavigableElement)?.Navigation;
            var isMasterPresented = masterDetail.IsPresented;

            // Root means the master pane is closed, no modal is open and at most one page is on
            // the stack, e.g. 0 modals and 1 page; a null navigation makes the comparisons false,
            // so it is not root.
            var isRootElement = !isMasterPresented && navigation?.ModalStack?.Count == 0 && navigation?.NavigationStack?.Count <= 1;

            if (!Popup.SendBackPressed(onBackPressedHandler) && isRootElement)
            {
                if (_cancelNextBackExit)
                {
                    _cancelNextBackExit = false;
                }
                else
                {
                    ExitApp();
                }
            }
        }

        public bool IsInBackground()
        {
            global::Android.App.ActivityManager.RunningAppProcessInfo runningProcess = new global::Android.App.ActivityManager.RunningAppProcessInfo();
            global::Android.App.ActivityManager.GetMyMemoryState(runningProcess);
            return runningProcess.Importance != global::Android.App.Importance.Foreground;
        }

        /// <inheritdoc />
        public void SetCancelNextBackExit(bool canceled)
        {
            _cancelNextBackExit = canceled;
        }

        private void ExitApp()
        {
            if (_pressedBackOnce)
            {
                _persistentSettingsService.LastActive = DateTime.Now;
                Java.Lang.JavaSystem.Exit(0);
            }

            _pressedBackOnce = true;
            _toastMessageService?.DisplayShortToast(Lantedor.Resources.ResourcesProvider.GetString("STE_MESSAGE_INFO_PRESS_BACK_TWICE_TO_EXIT"));
#pragma warning disable XP0006 // Android supports action lambdas
            // The reset is posted to the current thread's looper, so a second press counts only
            // within 2000 ms of the first.
            new global::Android.OS.Handler().PostDelayed(() => _pressedBackOnce = false, 2000);
#pragma warning restore XP0006 // Android supports action lambdas
        }
    }
}
