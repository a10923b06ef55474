/*
 * Defines the data passed between services and their listeners: event arguments for alarms,
 * alerts, datum updates, camera state, connection, logon and notifications, a broadcast event for
 * received SDK events, and value types for cache keys, thumbnails, directions and QR command ids.
 * Most types only capture constructor arguments in get-only properties and keep the given lists
 * and arrays as they are. VideoStats and LoginInfo instead derive from Bindable and store their
 * bindable properties through SetProperty, and LoginInfo also derives Alias from Directory.
 */
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;


namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    /// The three alarm event types below add nothing to this base; listeners tell them apart by
    /// type alone.
    /// </summary>
    public abstract class AlarmsEventArgs : EventArgs
    {
        public IList<IAlarmInstance> Instances { get; }

        protected AlarmsEventArgs(IList<IAlarmInstance> instances)
        {
            Instances = instances;
        }
    }

    public sealed class AcknowledgedEventArgs : AlarmsEventArgs
    {
        public AcknowledgedEventArgs(IList<IAlarmInstance> instances) : base(instances)
        {
        }
    }

    public sealed class LoadedEventArgs : AlarmsEventArgs
    {
        public LoadedEventArgs(IList<IAlarmInstance> instances) : base(instances)
        {
        }
    }

    public sealed class TriggeredEventArgs : AlarmsEventArgs
    {
        public TriggeredEventArgs(IList<IAlarmInstance> instances) : base(instances)
        {
        }
    }

    public sealed class AlertsEventArgs : EventArgs
    {
        public IList<IAlert> Alerts { get; }

        public AlertsEventArgs(IList<IAlert> alerts)
        {
            Alerts = alerts;
        }
    }

    /// <summary>
    /// Two keys are equal when their Name strings match, and the hash code also comes from Name, so
    /// equality and hashing stay consistent for dictionary use.
    /// </summary>
    public class EntityCacheKey : ICacheKey
    {
        public Guid EntityId { get; }

        public string Name { get; }

        public EntityCacheKey(Guid entityId, string extension = "data")
        {
            EntityId = entityId;
            // The "N" format gives 32 hex digits with no hyphens or braces, and ChangeExtension
            // adds a dot and the extension, so the default yields those digits followed by .data.
            // A null extension leaves only the digits.
            Name = System.IO.Path.ChangeExtension(entityId.ToString("N"), extension);
        }

        /// <summary>
        /// Unlike the object overload below, this accepts any ICacheKey implementation with the
        /// same Name, whatever its type; string.Equals compares ordinally and is case-sensitive.
        /// </summary>
        public bool Equals(ICacheKey other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so through this overload a derived key never
            // equals a base key.
            if (obj.GetType() != GetType()) return false;
            return Equals((EntityCacheKey)obj);
        }

        public override int GetHashCode()
        {
            return (Name != null ? Name.GetHashCode() : 0);
        }
    }

    /// <summary>
    /// Every setter goes through SetProperty on its own backing field.
    /// </summary>
    public class VideoStats : Bindable
    {
        private int _imageProcessingTime;

        public int ImageProcessingTime
        {
            get => _imageProcessingTime;
            set => SetProperty(ref _imageProcessingTime, value);
        }

        private int _frameRate;

        public int FrameRate
        {
            get => _frameRate;
            set => SetProperty(ref _frameRate, value);
        }

        private Resolution _resolution;

        public Resolution Resolution
        {
            get => _resolution;
            set => SetProperty(ref _resolution, value);
        }

        private double _bitRate;

        public double BitRate
        {
            get => _bitRate;
            set => SetProperty(ref _bitRate, value);
        }

        private string _format;

        public string Format
        {
            get => _format;
            set => SetProperty(ref _format, value);
        }
    }

    /// <summary>
    /// Carries both the new and the previous camera state, so a listener sees the transition
    /// without tracking state itself.
    /// </summary>
    public class CameraStateEventArgs : EventArgs
    {
        public CameraState NewState { get; }
        public CameraState PreviousState { get; }

        public CameraStateEventArgs(CameraState newState, CameraState previousState)
        {
            NewState = newState;
            PreviousState = previousState;
        }
    }

    public sealed class DatumUpdatedEventArgs : EventArgs
    {
        public StatefulDatum Datum { get; }

        public DatumUpdatedEventArgs(StatefulDatum datum)
        {
            Datum = datum;
        }
    }

    /// <summary>
    /// The constructor takes the event first and the datum second, the reverse of the property
    /// order.
    /// </summary>
    public sealed class DatumEventReceivedEventArgs : EventArgs
    {
        public StatefulDatum Datum { get; }
        public EventBase Event { get; }

        public DatumEventReceivedEventArgs(EventBase @event, StatefulDatum datum)
        {
            Event = @event;
            Datum = datum;
        }
    }

    /// <summary>
    /// Holds the datums of the first query as one list, kept as given.
    /// </summary>
    public sealed class InitialQueryCompletedEventArgs : EventArgs
    {
        public IList<StatefulDatum> Datums { get; }

        public InitialQueryCompletedEventArgs(IList<StatefulDatum> datums)
        {
            Datums = datums;
        }
    }

    /// <summary>
    /// Holds a route as its points and the bounds enclosing them; both are stored as given.
    /// </summary>
    public class Directions
    {
        /// <summary>
        /// Bounds to include every point of the directions
        /// </summary>
        public IBounds Bounds { get; }

        /// <summary>
        /// coordinates detailing the direction path
        /// </summary>
        public IList<GeoCoordinate> Points { get; }

        public Directions(IList<GeoCoordinate> points, IBounds bounds)
        {
            Points = points;
            Bounds = bounds;
        }
    }
    /// <summary>
    /// Handled starts false and is the only member a handler can change.
    /// </summary>
    public sealed class PreprocessEventArgs : EventArgs
    {
        public EventBase Event { get; }

        public bool Handled { get; set; }

        public PreprocessEventArgs(EventBase @event)
        {
            Event = @event;
        }
    }

    public class EventReceivedEvent : BroadcastEvent<EventReceivedEventData>
    {
    }

    public class EventReceivedEventData
    {
        public IList<EventBase> Events { get; }

        /// <summary>
        /// Wraps one event in a one-element list, so listeners always iterate Events.
        /// </summary>
        public EventReceivedEventData(EventBase @event)
        {
            Events = new List<EventBase> { @event };
        }

        /// <summary>
        /// Keeps the caller's list as given, including null.
        /// </summary>
        public EventReceivedEventData(IList<EventBase> events)
        {
            Events = events;
        }
    }

    /// <summary>
    /// Token, TokenValidUntil and LoadBalancedDirectories are plain auto-properties and do not go
    /// through SetProperty, unlike Directory, Username, Alias and HasAlias.
    /// </summary>
    [System.Serializable]
    public class LoginInfo : Bindable
    {
        private string _directory;
        public string Directory
        {
            get => _directory;
            set => SetProperty(ref _directory, value);
        }

        public List<string> LoadBalancedDirectories { get; set; }

        public string _username;
        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public string Token { get; set; }
        public DateTime TokenValidUntil { get; set; }

        private string _alias;
        /// <summary>
        /// Assigning null or whitespace to this property will refault the value to the Directory.
        /// Alias has to be different from Directory otherwise Alias will be null.
        /// </summary>
        public string Alias
        {
            // Falls back to Directory whenever no alias text is stored, so changing Directory
            // later also changes an unset Alias.
            get => string.IsNullOrEmpty(_alias) ? Directory : _alias;
            set
            {
                // The comparison with Directory is exact and runs before trimming: with Directory
                // "dirA", the value "dirA" is stored as null, but " dirA " passes the check and is
                // stored as "dirA".
                if (value == Directory)
                    value = null;
                // Removes line breaks, then trims, so " my\r\nname " becomes "myname";
                // whitespace-only text becomes empty, which the getter treats as unset. HasAlias
                // is recomputed from the trimmed text through the callback given to SetProperty.
                var trimedValue = value?.Replace("\n", "").Replace("\r", "").Trim();
                SetProperty(ref _alias, trimedValue, () => HasAlias = !string.IsNullOrEmpty(trimedValue));
            }
        }

        private bool _hasAlias;
        public bool HasAlias
        {
            get => _hasAlias;
            set => SetProperty(ref _hasAlias, value);
        }

        public LoginInfo()
        {
        }

        /// <summary>
        /// Copies the directory list into a new List, which throws ArgumentNullException when it is
        /// null; a null username is stored as empty. Alias is left unset, so it reads as Directory.
        /// </summary>
        public LoginInfo(string directory, IReadOnlyList<string> loadBalancedDirectories, string username, string token, DateTime tokenValidUntil)
        {
            Directory = directory;
            LoadBalancedDirectories = new List<string>(loadBalancedDirectories);
            Username = username ?? string.Empty;
            Token = token;
            TokenValidUntil = tokenValidUntil;
        }
    }

    public class LogonServiceStateChangedEventArgs : EventArgs
    {
        public LogonServiceState State { get; }
        public string LastConnectionError { get; }

        public LogonServiceStateChangedEventArgs(LogonServiceState state, string lastConnectionError)
        {
            State = state;
            LastConnectionError = lastConnectionError;
        }
    }

    /// <summary>
    /// Defines the Guids for the QR code commands supported by the app.
    /// </summary>
    public static class QrCodeCommands
    {
        /// <summary>
        /// Command for locating a specific unit on the sitemap. 
        /// </summary>
        public static readonly Guid LocateCamera = new Guid("CA374047-FBB8-46C2-A43C-9252F0E9935B");

        /// <summary>
        /// Command for displaying a specific unit video stream.
        /// </summary>
        public static readonly Guid DisplayVideo = new Guid("{7DFEF204-F97F-4AEA-A965-93EEA97A45F9}");

        /// <summary>
        /// Command for displaying a specific datum.
        /// </summary>
        public static readonly Guid DisplayDatum = new Guid("{DA37BB7C-222F-4DA5-BDB5-24D2187AB87F}");
    }

    /// <summary>
    /// The first two constructors leave ThumbnailId at its default, and the first and third leave
    /// Timestamp null. The byte array is kept as given.
    /// </summary>
    public sealed class ThumbnailCacheEntry
    {
        public Guid EntityId { get; }
        public Guid ThumbnailId { get; }
        public DateTime? Timestamp { get; }
        public byte[] Thumbnail { get; }

        public ThumbnailCacheEntry(Guid entityId, byte[] thumbnail) : this(entityId, null, thumbnail)
        {
        }

        public ThumbnailCacheEntry(Guid entityId, DateTime? timestamp, byte[] thumbnail)
        {
            EntityId = entityId;
            Timestamp = timestamp;
            Thumbnail = thumbnail;
        }

        public ThumbnailCacheEntry(Guid entityId, Guid thumbnailId, byte[] thumbnail) : this(entityId, null, thumbnail)
        {
            ThumbnailId = thumbnailId;
        }
    }

    public sealed class ConnectedEventArgs : EventArgs
    {
        public TimeSpan DisconnectedTime { get; }
        public int ServerLoad { get; }

        /// <summary>
        /// Records DisconnectedTime as zero; ToString reports only ServerLoad.
        /// </summary>
        public ConnectedEventArgs(int serverLoad) : this(TimeSpan.Zero, serverLoad)
        {
        }

        public ConnectedEventArgs(TimeSpan disconnectedTime, int serverLoad)
        {
            DisconnectedTime = disconnectedTime;
            ServerLoad = serverLoad;
        }

        public override string ToString()
        {
            return $"{GetType().Name}: ServerLoad={ServerLoad}";
        }
    }

    /// <summary>
    /// Carries no data; raising the event is the whole signal.
    /// </summary>
    public sealed class DisconnectedEventArgs : EventArgs
    {
        public DisconnectedEventArgs()
        {
        }
    }

    public sealed class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the state that the SDK managed to reach on the last switch.
        /// </summary>
        /// <value>The state.</value>
        public LogonState State { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateChangedEventArgs" /> class.
        /// </summary>
        /// <param name="state">The state.</param>
        public ConnectionStateChangedEventArgs(LogonState state)
        {
            State = state;
        }
    }

    /// <summary>
    /// Derives directly from object, not EventArgs; the two subclasses each add an action or an
    /// event under the same UniqueId.
    /// </summary>
    public abstract class NotificationEventArgs
    {
        /// <summary>
        /// Gets the unique identifier of the event data.
        /// </summary>
        /// <value>The unique identifier.</value>
        public Guid UniqueId { get; }

        protected NotificationEventArgs(Guid uniqueId)
        {
            UniqueId = uniqueId;
        }
    }

    public class ActionNotificationEventArgs : NotificationEventArgs
    {
        /// <summary>
        /// 	<para>Holds the associated action</para>
        /// 	<para>NOTE: This can be null for action, so be sure to verify before trying to access the action</para>
        /// </summary>
        /// <value>The action.</value>
		public ActionBase Action { get; }

        public ActionNotificationEventArgs(Guid uniqueId, ActionBase actionBase) : base(uniqueId)
        {
            Action = actionBase;
        }
    }

    public class EventNotificationEventArgs : NotificationEventArgs
    {
        /// <summary>
        /// 	<para>Holds the associated event</para>
        /// 	<para>NOTE: This can be null for example: PollingFailedEvent, so be sure to verify before trying to access the event</para>
        /// </summary>
        /// <value>The event.</value>
        public EventBase Event { get; }

        public EventNotificationEventArgs(Guid uniqueId, EventBase eventBase) : base(uniqueId)
        {
            Event = eventBase;
        }
    }

    /// <summary>
    /// Bundles the navigation service with the DirectNavigation flag for code handling a
    /// notification action.
    /// </summary>
    public class NotificationActionContext
    {
        public Core.Services.INavigationService NavigationService { get; }

        public bool DirectNavigation { get; }

        public NotificationActionContext(Core.Services.INavigationService navigationService, bool directNavigation)
        {
            NavigationService = navigationService;
            DirectNavigation = directNavigation;
        }
    }
}
