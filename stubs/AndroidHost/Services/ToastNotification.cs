// A stand-in for the Android notification tray on this machine: a posted notification is a line
// on the screen (`notification: title | text`), kept in the tray until the `click` command clicks
// the last one, whose result then comes back as Clicked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Toasts;

namespace AndroidHost
{
    public sealed class ToastNotification : IToastNotificator
    {
        private static readonly List<(INotification Notification, TaskCompletionSource<INotificationResult> Result)> s_tray =
            new List<(INotification, TaskCompletionSource<INotificationResult>)>();

        private static int s_lastId;

        public Task<INotificationResult> Notify(INotificationOptions options)
        {
            var result = new TaskCompletionSource<INotificationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (s_tray)
                s_tray.Add((new TrayNotification(++s_lastId, options.Title, options.Description), result));
            MainActivity.Current?.Screen.WriteLine($"notification: {options.Title} | {options.Description}");
            return result.Task;
        }

        public async void Notify(Action<INotificationResult> callback, INotificationOptions options) => callback(await Notify(options));

        public Task<IList<INotification>> GetDeliveredNotifications()
        {
            lock (s_tray)
                return Task.FromResult<IList<INotification>>(s_tray.Select(x => x.Notification).ToList());
        }

        /// <summary>
        /// The tray is emptied; the notifications it held are answered as hidden by the app.
        /// </summary>
        public void CancelAllDelivered()
        {
            lock (s_tray)
            {
                foreach (var (notification, result) in s_tray)
                    result.TrySetResult(new NotificationResult { Action = NotificationAction.ApplicationHidden, Id = int.Parse(notification.Id) });
                s_tray.Clear();
            }
        }

        public void SystemEvent(object args)
        {
        }

        /// <summary>
        /// The user clicks the last notification of the tray; false when the tray is empty.
        /// </summary>
        public static bool ClickLast()
        {
            lock (s_tray)
            {
                if (s_tray.Count == 0)
                    return false;
                var (notification, result) = s_tray[s_tray.Count - 1];
                s_tray.RemoveAt(s_tray.Count - 1);
                result.TrySetResult(new NotificationResult { Action = NotificationAction.Clicked, Id = int.Parse(notification.Id) });
                return true;
            }
        }

        private sealed class TrayNotification : INotification
        {
            public TrayNotification(int id, string title, string description)
            {
                Id = id.ToString();
                Title = title;
                Description = description;
            }

            public string Id { get; set; }

            public string Title { get; }

            public string Description { get; }

            public DateTime Delivered { get; } = DateTime.Now;
        }
    }
}
