/*
 * Starts App Center crash reporting with analytics turned off, and makes each crash report wait
 * for the user's answer. Initialize stores the dialog service and registers a confirmation
 * callback. That callback shows an input dialog through the stored service. When the dialog task
 * completes, a cancelled dialog becomes DontSend and any other outcome becomes Send, and non-blank
 * typed text is attached to the report. Initialize must run before any report is handled, because
 * the callback reads the stored service.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Resources;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Lantedor.Mobile.Core.ApplicationCenter
{
    public static class AppCenterHelper
    {
        private static IPageDialogService m_dlgService;

        public static void Initialize(IPageDialogService dlgService)
        {
            m_dlgService = dlgService;
            AppCenter.Start("ios={IOS_APP_SECRET};android={ANDROID_APP_SECRET}",
                typeof(Analytics), typeof(Crashes));

            // Disable the app center analytics.
            Analytics.SetEnabledAsync(false);
            // Returning true makes App Center hold queued crash reports until
            // NotifyUserConfirmation is called; the dialog itself is not awaited here.
            Crashes.ShouldAwaitUserConfirmation = () =>
            {
                ConfirmationHandler();
                return true;
            };
        }

        private static void ConfirmationHandler()
        {
            Task<string> dialogTask = m_dlgService?.ShowInputDialog(
                    ResourcesProvider.GetString(nameof(ResourceStrings.STR_CONFIRMATION_SENDCRASH)),
                    string.Empty,
                    ResourcesProvider.GetString(nameof(ResourceStrings.STR_SEND)),
                    ResourcesProvider.GetString(nameof(ResourceStrings.STR_BUTTON_DONTSEND)));

            dialogTask?.ContinueWith(t =>
            {
                UserConfirmation userConfirmationSelection;
                // A cancelled dialog maps to DontSend, so t.Result is read only on the other
                // branch.
                if (dialogTask.IsCanceled)
                {
                    userConfirmationSelection = UserConfirmation.DontSend;
                }
                else
                {
                    userConfirmationSelection = UserConfirmation.Send;
                    var comment = t.Result;
                    if (!string.IsNullOrWhiteSpace(comment))
                    {
                        Crashes.GetErrorAttachments = (report) =>
                            new ErrorAttachmentLog[]
                            {
                                ErrorAttachmentLog.AttachmentWithText(comment, string.Empty)
                            };
                    }
                }
                Crashes.NotifyUserConfirmation(userConfirmationSelection);
            });
        }
    }
}
