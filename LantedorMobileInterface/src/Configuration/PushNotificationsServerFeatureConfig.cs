using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>Push notification service type</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServerPnsType
    {
        /// <summary>
        /// GPNS
        /// </summary>
        Gpns,
        /// <summary>
        /// Windows Azure Notification Hub
        /// </summary>
        AzureNotificationsHub
    }

    /// <summary>
    /// Defaults select GPNS. ConnectionString and HubPath are read only when ServerPnsType is
    /// AzureNotificationsHub.
    /// </summary>
    public class PushNotificationsServerFeatureConfig
    {
        /// <summary>Push Notification Server Type</summary>
        public ServerPnsType ServerPnsType { get; set; } = ServerPnsType.Gpns;

        /// <summary>Allow test send for debug</summary>
        public bool EnableTestSend { get; set; } = true;

        /// <summary>Azure Notification connection string</summary>
        public string ConnectionString { get; set; } = @"Endpoint=sb://notificationhub.example/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=";

        /// <summary>Azure Notification hub path (Azure Server only option)</summary>
        public string HubPath { get; set; } = "SecurityCenterMobileDev";
    }
}
