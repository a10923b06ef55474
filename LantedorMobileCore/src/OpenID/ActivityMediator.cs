/*
 * Process-wide, lazily created mediator that relays a response string to ActivityMessageReceived
 * subscribers; Cancel sends the fixed text UserCancel through the same path.
 */
using System.Linq;

namespace Lantedor.Mobile.Core.OpenID
{
    public class ActivityMediator
    {
        public delegate void MessageReceivedEventHandler(string message);

        private static ActivityMediator _instance;
        private ActivityMediator()
        {
        }

        public static ActivityMediator Instance => _instance ?? (_instance = new ActivityMediator());

        public event MessageReceivedEventHandler ActivityMessageReceived;

        public void Send(string response)
        {
            if (response.Contains("error="))
            {
                var results = response.Split('&').ToList();
                var message = results.FirstOrDefault(x => x.Contains("error_description="))?.Replace("error_description=", "");
                var error = results.First(x => x.Contains("error="))?.Replace("error=", "");
                // Substitutes the error_description value for the error code:
                // error=access_denied&error_description=Denied becomes
                // error=Denied&error_description=Denied.
                response = response.Replace(error, message);
            }

            // With no subscriber the message is dropped.
            ActivityMessageReceived?.Invoke(response);
        }

        public void Cancel()
        {
            Send("UserCancel");
        }
    }
}
