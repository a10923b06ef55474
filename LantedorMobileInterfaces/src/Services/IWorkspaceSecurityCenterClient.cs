/*
 * Mobile-workspace extension of ISecurityCenterClient. It adds connection details (directory,
 * load-balanced servers, redirection), mobile registration and version, and managers for alarms,
 * users, roles, features and push. It also carries license and identity data, event filters,
 * camera feed registration and image upload. Incoming Notification objects arrive through
 * NotificationReceived and can be converted into actions or events with the Try methods.
 * Connection, registration, disconnection, token-clear and license changes each have their own
 * event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Standard.Connection;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IWorkspaceSecurityCenterClient : ISecurityCenterClient
    {
        string Directory { get; }
        string LastLoadBalancedServerUsed { get; }
        IReadOnlyList<string> LoadBalancedServers { get; }
        Guid MobileApplicationId { get; }
        MobileClient.MobileRegistrationInfo RegistrationInfo { get; }
        Version MobileVersion { get; }
        string RedirectedServer { get; }
        /// <summary>
        /// PreventRedirection and AcceptOnlyDnsNameServer are settable connection options, while
        /// RedirectedServer is read-only.
        /// </summary>
        bool PreventRedirection { get; set; }
        bool AcceptOnlyDnsNameServer { get; set; }
        bool LastLogoffHasBeenRequested { get; }
        AlarmManager AlarmManager { get; }
        UserManager UserManager { get; }
        IRoleManager RoleManager { get; }
        IFeatureManager FeatureManager { get; }
        IPushNotificationsManager PushNotificationManager { get; }

        AdvancedSettings AdvancedSettings { get; }
        bool DebugEnabled { get; set; }
        int InboxSizePerUser { get; }
        LicenseDetails LicenseDetails { get; }
        TokenIdentityClaims IdentityClaims { get; }
        MobileServiceInfo ServerInformation { get; }
        Guid DirectoryId { get; }
        int PasswordExpiryNotificationPeriod { get; }
        string CurrentToken { get; }

        /// <summary>
        /// Takes LogonInfo and a CancellationToken, whereas
        /// ILogonService.CheckDirectoryTrustedAsync takes ILoginData and a CancellationTokenSource.
        /// </summary>
        Task<bool> IsDirectoryTrusted(LogonInfo logonInfo, CancellationToken cancelToken);
        Task ManualLogoffAsync();
        Task<Guid> AddFilter(EventFilter filter);
        Task RemoveFilter(Guid filterId);
        Task RemoveFilters(IEnumerable<Guid> filterIds);
        /// <summary>
        /// The token is a nullable CancellationToken, so callers can pass null.
        /// </summary>
        Task<CameraActivationResponse> RegisterCameraFeedAsync(bool activate, CancellationToken? token);
        Task<IRestResponse> SetLanguageAsync(string language);        
        Task UpdateCameraImageAsync(byte[] image);
        /// <summary>
        /// Both Try methods return a bool and put the converted object in the out parameter.
        /// </summary>
        bool TryGetActionFromNotification(Notification notification, out ActionBase actionObject);
        bool TryGetEventFromNotification(Notification notification, out EventBase eventObject);
        void RegisterEntityTypeMapping(Type interfaceType, Type modelType);
        event EventHandler<Notification> NotificationReceived;
        event EventHandler<ConnectedEventArgs> Connected;
        event EventHandler RegistrationInProgress;
        event EventHandler<Exception> RegistrationFailed;
        event EventHandler<DisconnectedEventArgs> Disconnected;
        event EventHandler ClearTokenRequested;
        event EventHandler LicenseModified;
    }
}
