/*
 * Models an application resource registered as "Applications", exposing its server fields as typed
 * properties backed by the base Entity's field storage. Several fields, such as Version,
 * StreamingVersion and MachineName, have only getters, so this class can read them but cannot
 * assign them. The Monitors relation is fetched on demand through GetGuidRelationAsync.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Applications", typeof(IApplicationEntity), typeof(ApplicationEntity))]
    public class ApplicationEntity : Entity, IApplicationEntity
    {
        public ApplicationEntity() : base("Applications")
        {
        }

        public ApplicationEntity(IEntity source) : base(source)
        {
        }

        [Field("ApplicationVersion")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string ApplicationVersion
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Unlike the other fields here, AppType has no FieldValidFlags attribute.
        /// </summary>
        [Field("AppType")]
        public string AppType
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("ExternalApplicationOwner")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public Guid ExternalApplicationOwner
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Getter only: this value can be read from the entity but has no setter in this class.
        /// </summary>
        [Field("IsInBackwardCompatibilityMode")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public bool IsInBackwardCompatibilityMode
        {
            get => GetField<bool>();
        }

        [Field("LastLoggedTimestamp")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public DateTime LastLoggedTimestamp
        {
            get => GetField<DateTime>();
        }

        [Field("LastLoggedUser")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public Guid LastLoggedUser
        {
            get => GetField<Guid>();
        }

        [Field("LoggedUser")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public Guid LoggedUser
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Flagged Can_OVERRIDE rather than IsRead, and, like the other getter-only fields, it
        /// cannot be assigned through this class.
        /// </summary>
        [Field("MachineName")]
        [FieldValidFlags(FieldFlags.Can_OVERRIDE)]
        public string MachineName
        {
            get => GetField();
        }

        [Field("StreamingVersion")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public int StreamingVersion
        {
            get => GetField<int>();
        }

        [Field("Version")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string Version
        {
            get => GetField();
        }

        [FieldValidFlags(FieldFlags.IsInvalidateCache)]
        public Task<ObservableCollection<IEntity>> GetMonitorsAsync(IQueryFilter query = null)
        {
            // Passes true as the third argument, where the alarm relations pass false, and
            // forwards the optional filter unchanged.
            return GetGuidRelationAsync("Monitors", "Id", true, query);
        }
    }
}
