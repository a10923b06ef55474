/*
 * Models an alarm resource of the REST client as a typed view over the base Entity's field
 * storage, registered under the type name "Alarms". Each property maps a server field name to a
 * CLR type through GetField/SetField, so reads and writes go through the base class and not
 * through a backing field. Related entities, schedules and recipients are fetched on demand as
 * observable collections. Two actions, ForceAck and Trigger, are posted through
 * ExecuteRequestTransactionAsync, each with a local preprocessor that turns the response into the
 * method's result. The nested TriggerInfo and Recipient types carry the trigger request body and
 * the recipient relation items.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The name "Alarms" matches the one the parameterless constructor passes to the base, and the
    /// two types pair the interface with this implementation.
    /// </summary>
    [EntityType("Alarms", typeof(IAlarmEntity), typeof(AlarmEntity))]
    public class AlarmEntity : Entity, IAlarmEntity
    {
        /// <summary>
        /// Creates an empty alarm bound to the "Alarms" entity type.
        /// </summary>
        public AlarmEntity() : base("Alarms")
        {
        }

        /// <summary>
        /// Builds an alarm view from an existing entity; how its data is shared or copied is left
        /// to the base constructor.
        /// </summary>
        public AlarmEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// The string in each Field attribute is the server field name, and the generic argument of
        /// GetField sets the type it is read as, such as int here and short for AutoAckAfter.
        /// </summary>
        [Field("AlarmRecordingTime")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public int AlarmRecordingTime
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("AlarmVideoMode")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string AlarmVideoMode
        {
            // String fields use the non-generic GetField, while value-typed fields use the generic
            // overload.
            get => GetField();
            set => SetField(value);
        }

        [Field("AudioFile")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public Guid AudioFile
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("AutoAckAfter")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public short AutoAckAfter
        {
            get => GetField<short>();
            set => SetField(value);
        }

        [Field("CanBeInvestigated")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public bool CanBeInvestigated
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("Color")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string Color
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("CreateIncident")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public bool CreateIncident
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("DistributionMode")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string DistributionMode
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("DwellTime")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public short DwellTime
        {
            get => GetField<short>();
            set => SetField(value);
        }

        [Field("EnableProcedure")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public bool EnableProcedure
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("PlaybackPreTriggerTime")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public short PlaybackPreTriggerTime
        {
            get => GetField<short>();
            set => SetField(value);
        }

        [Field("PreviewDefaultPosition")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string PreviewDefaultPosition
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("PreviewSourceVideoMode")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string PreviewSourceVideoMode
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Stored as a byte, so the priority can only hold 0 to 255.
        /// </summary>
        [Field("Priority")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public byte Priority
        {
            get => GetField<byte>();
            set => SetField(value);
        }

        [Field("Procedure")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public string Procedure
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("ProtectVideoPeriod")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public int ProtectVideoPeriod
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("RearmThreshold")]
        [FieldValidFlags(FieldFlags.IsRead)]
        public short RearmThreshold
        {
            get => GetField<short>();
            set => SetField(value);
        }

        /// <summary>
        /// The optional filter defaults to null and is forwarded unchanged to the relation query.
        /// </summary>
        [FieldValidFlags(FieldFlags.IsRead)]
        public Task<ObservableCollection<IEntity>> GetAttachedEntitiesAsync(IQueryFilter query = null)
        {
            // The false argument differs from the true that ApplicationEntity passes for Monitors;
            // its effect is decided by the base method.
            return GetGuidRelationAsync("AttachedEntities", "Id", false, query);
        }

        public Task<IRestResponse> ForceAckAsync(CancellationToken? token = null)
        {
            // Hands the response back untouched, so callers get the raw status and body of the
            // ForceAck POST.
            Task<IRestResponse> PreProcessor(IRestResponse response)
            {
                return Task.FromResult(response);
            }

            // ForceAck is posted with no body, and the token is passed on as given, possibly null.
            return ExecuteRequestTransactionAsync("ForceAck", "POST", null, PreProcessor, token);
        }

        [FieldValidFlags(FieldFlags.IsInvalidateCache)]
        public Task<ObservableCollection<IRecipient>> GetRecipientsAsync()
        {
            // Unlike the Guid relations, these items are built as Recipient objects and exposed
            // through IRecipient.
            return GetFieldObjectRelationAsync<Recipient, IRecipient>("Recipients", "Id", false, true);
        }

        [FieldValidFlags(FieldFlags.IsQueryable)]
        public Task<ObservableCollection<IEntity>> GetSchedulesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Schedules", "Id", false, query);
        }

        public Task<int> TriggerAsync(ITriggerInfo value = null, CancellationToken? token = null)
        {
            // Maps the Trigger response to an integer: status 200 or 201 yields the "Id" read from
            // the JSON body, and any other status, for example 400, yields -1.
            Task<int> PreProcessor(IRestResponse response)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jo = JObject.Parse(response.Body);
                    return Task.FromResult(jo.SelectIntToken("Id").Value);
                }

                return Task.FromResult(-1);
            }

            // A null argument is replaced by a new TriggerInfo, so a body is still serialized and
            // sent.
            if (value == null)
            {
                value = new TriggerInfo();
            }

            // The trigger info is serialized with ToJson(false) and posted as the request body.
            return ExecuteRequestTransactionAsync("Trigger", "POST", (JContainer)((IFieldObject)value).ToJson(false), PreProcessor, token);
        }


        [FieldValidFlags(FieldFlags.IsInvalidateCache)]
        public Task<ObservableCollection<IRecipient>> GetRecipientAsync(Guid user, bool recursive)
        {
            // Builds a path for one user under Recipients, for example Recipients/<guid>, or
            // Recipients/<guid>?Recursive=True when recursive is true; the Guid uses its default
            // hyphenated string form.
            string extraPath = $"Recipients/{user}";
            if (recursive)
            {
                extraPath += "?Recursive=True";
            }
            return GetFieldObjectRelationAsync<Recipient, IRecipient>(extraPath, "Id", false, true);
        }
        #region sub-classes
        /// <summary>
        /// Describes one trigger request and is serialized as the body that TriggerAsync posts.
        /// </summary>
        public class TriggerInfo : FieldObject, ITriggerInfo
        {

            [Field("SourceEntity")]
            public Guid? SourceEntity
            {
                get => GetField<Guid?>();
                set => SetField(value);
            }

            [Field("Latitude")]
            public double? Latitude
            {
                get => GetField<double?>();
                set => SetField(value);
            }

            [Field("Longitude")]
            public double? Longitude
            {
                get => GetField<double?>();
                set => SetField(value);
            }

            [Field("AttachedEntities")]
            public System.Collections.Generic.IList<Guid> AttachedEntities
            {
                // List-valued fields go through GetFieldArray and SetFieldArray instead of the
                // scalar accessors.
                get => GetFieldArray<Guid>();
                set => SetFieldArray(value);
            }

            [Field("Context")]
            public string Context
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("ForwardedRecipients")]
            public System.Collections.Generic.IList<Guid> ForwardedRecipients
            {
                get => GetFieldArray<Guid>();
                set => SetFieldArray(value);
            }

            [Field("Priority")]
            public byte? Priority
            {
                get => GetField<byte?>();
                set => SetField(value);
            }

            [Field("Urls")]
            public System.Collections.Generic.IList<string> Urls
            {
                get => GetFieldArray<string>();
                set => SetFieldArray(value);
            }

            /// <summary>
            /// Gives each of the eight fields a neutral starting value: Guid.Empty for the source,
            /// 0 for the coordinates and priority, an empty string for the context and empty lists
            /// for the three list fields.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("SourceEntity", Guid.Empty);
                SetField("Latitude", (Double)0);
                SetField("Longitude", (Double)0);
                SetFieldArray<System.Guid>("AttachedEntities", new System.Collections.Generic.List<Guid>());
                SetField("Context", "");
                SetFieldArray<System.Guid>("ForwardedRecipients", new System.Collections.Generic.List<Guid>());
                SetField("Priority", (Int32)0);
                SetFieldArray<System.String>("Urls", new System.Collections.Generic.List<string>());
            }
        }

        /// <summary>
        /// One item of the alarm's recipient relations, pairing an Id with a PropagationLevel.
        /// </summary>
        public class Recipient : FieldObject, IRecipient
        {
            [Field("Id")]
            public Guid Id
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            [Field("PropagationLevel")]
            public int PropagationLevel
            {
                get => GetField<int>();
                set => SetField(value);
            }

            /// <summary>
            /// Sets both fields to starting values, Guid.Empty and 0.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", Guid.Empty);
                SetField("PropagationLevel", (Int32)0);
            }
        }

        #endregion
    }
}
