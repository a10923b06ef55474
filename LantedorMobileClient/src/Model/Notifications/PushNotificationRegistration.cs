namespace Lantedor.Mobile.Client.Model.Notifications
{
    public enum PushNotificationServiceType
    {
        ApplePushNotification,
        FirebasePushNotification
    }

    /// <summary>
    /// The push handle of a device, registered on the server so it can send push messages to it.
    /// </summary>
    public class PushNotificationRegistration
    {
        public PushNotificationRegistration(PushNotificationServiceType serviceType, string uniqueDeviceId, string pushHandle)
        {
            ServiceType = serviceType;
            UniqueDeviceId = uniqueDeviceId;
            PushHandle = pushHandle;
        }

        public PushNotificationServiceType ServiceType { get; }

        public string UniqueDeviceId { get; }

        public string PushHandle { get; }
    }
}
