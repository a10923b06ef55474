/*
 * Sends system-configuration requests through the EntityManager base: displaying entities,
 * creating, updating and deleting incidents, and raising custom events. Each call passes a
 * relative path, an HTTP method from RestRequestHelper, a JSON body built from a FieldObject and a
 * callback that turns the response into the task's result. The nested FieldObject classes describe
 * those bodies. IncidentData holds a list of IncidentAttachedKind, each of which holds a list of
 * IncidentAttachedDataEntry, and DisplayEntity describes a display request. Each nested class's
 * InitializeAllFields seeds every declared field with an empty, zero, false or minimum value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{


    public class SystemConfigurationManager : EntityManager, ISystemConfigurationManager
    {
        #region Types

        /// <summary>
        /// Fixes the base route for every request this manager makes; the per-call paths below are
        /// relative names passed alongside it.
        /// </summary>
        public SystemConfigurationManager() : base("v2/entities/SystemConfigurations")
        {
        }


        public Task<IRestResponse> DisplayEntityAsync(IDisplayEntity value, CancellationToken? token = null)
        {
            // The callback hands back the raw response unchanged, so callers must inspect its
            // status and body themselves.
            return ExecuteRequestTransactionAsync<IRestResponse>("displayentity",
                RestRequestHelper.HttpPostMethod,
                value.ToJson(), response =>
                {
                    return Task.FromResult(response);
                }, token);

        }

        public Task<Guid> AddIncidentAsync(IIncidentData value, CancellationToken? token = null)
        {
            // Unlike the other calls, this one reduces the response to the new incident's id.
            return ExecuteRequestTransactionAsync<Guid>("incident",
               RestRequestHelper.HttpPostMethod,
               value.ToJson(), response =>
               {
                   // Only 201 Created or 200 OK leads to parsing the body. Any other status, for
                   // example 400, yields Guid.Empty, so the caller cannot tell which failure
                   // occurred.
                   if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                   {
                       // The body is expected to be a JSON object; for a body of {"id": "<guid>"}
                       // the "id" token becomes the returned Guid.
                       var responseMessage = JObject.Parse(response.Body);
                       return Task.FromResult(responseMessage.SelectGuidToken("id").Value);
                   }
                   return Task.FromResult(Guid.Empty);
               }, token);
        }
        public Task<IRestResponse> SetIncidentAsync(IIncidentData value, CancellationToken? token = null)
        {
            // Uses the same "incident" path as creation but with PUT; the URL carries no id, so
            // the serialized body is all that tells the server which incident to change.
            return ExecuteRequestTransactionAsync<IRestResponse>("incident",
               RestRequestHelper.HttpPutMethod,
               value.ToJson(), response =>
               {
                   return Task.FromResult(response);
               }, token);
        }
        public Task<IRestResponse> DeleteIncidentAsync(Guid guid, CancellationToken? token = null)
        {
            // The Guid is formatted with its default hyphenated form into the path, and no body is
            // sent.
            return ExecuteRequestTransactionAsync<IRestResponse>(string.Format("incident/{0}", guid),
                RestRequestHelper.HttpDeleteMethod,
                null, response =>
                {
                    return Task.FromResult(response);
                }, token);
        }


        public Task<IRestResponse> ThrowCustomEventAsync(int id, string message, Guid entitySourceId,
          CancellationToken? token = null)
        {
            // Builds an untyped FieldObject on the spot instead of a nested class, so these three
            // key names must match what the "throwcustomevent" endpoint expects.
            var fields = new FieldObject();
            fields.SetField("Id", id);
            fields.SetField("Message", message);
            fields.SetField("EntitySourceId", entitySourceId);
            return ExecuteRequestTransactionAsync<IRestResponse>("throwcustomevent",
             RestRequestHelper.HttpPostMethod,
             fields.ToJson(), response =>
            {
                return Task.FromResult(response);

            }, token);


        }
        

        /// <summary>
        /// Innermost level of incident attached data: a pair of string fields read and written
        /// through GetField/SetField under the names given by their Field attributes.
        /// </summary>
        public class IncidentAttachedDataEntry : FieldObject, IIncidentAttachedDataEntry
        {
            /// <inheritdoc/>
            [Field("Id")]
            public string Id { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Data")]
            public string Data { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            public override void InitializeAllFields()
            {
                // The names seeded here must stay matched to the Field attributes above, or
                // initialization writes keys the properties never read.
                SetField("Id", "");
                SetField("Data", "");
            }
        }
        /// <summary>
        /// Groups attached data entries under a kind label; IncidentData holds a list of these.
        /// </summary>
        public class IncidentAttachedKind : FieldObject, IIncidentAttachedKind
        {
            /// <inheritdoc/>
            [Field("Kind")]
            public string Kind { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("AttachedData")]
            public IList<IIncidentAttachedDataEntry> AttachedData { get { return GetFieldObjectArray<SystemConfigurationManager.IncidentAttachedDataEntry, IIncidentAttachedDataEntry>(); } set { SetFieldArray(value); } }
            /// <inheritdoc/>
            public override void InitializeAllFields()
            {
                // Kind starts as an empty string and AttachedData as an empty list rather than a
                // missing field.
                SetField("Kind", "");
                // GetFieldObjectArray in the getter materializes elements as the concrete
                // IncidentAttachedDataEntry and exposes them through the interface, so this seeded
                // list and any assigned list must hold that entry type.
                SetFieldArray<IIncidentAttachedDataEntry>("AttachedData", new List<IIncidentAttachedDataEntry>());
            }
        }

        /// <summary>
        /// Body for creating or updating an incident. Most properties are nullable, but
        /// InitializeAllFields gives each one a concrete starting value.
        /// </summary>
        public class IncidentData : FieldObject, IIncidentData
        {
            /// <inheritdoc/>
            [Field("Guid")]
            public Guid? Guid { get { return GetField<Guid?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("AlarmInstance")]
            public int? AlarmInstance { get { return GetField<int?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Category")]
            public string Category { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Data")]
            public string Data { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Event")]
            public string Event { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("EventEntities")]
            public IList<Guid> EventEntities { get { return GetFieldArray<Guid>(); } set { SetFieldArray(value); } }

            /// <inheritdoc/>
            [Field("FormattedText")]
            public string FormattedText { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Notes")]
            public string Notes { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("References")]
            public IList<Guid> References { get { return GetFieldArray<Guid>(); } set { SetFieldArray(value); } }

            /// <inheritdoc/>
            [Field("Source")]
            public Guid? Source { get { return GetField<Guid?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Template")]
            public Guid? Template { get { return GetField<Guid?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Timestamp")]
            public DateTime? Timestamp { get { return GetField<DateTime?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Title")]
            public string Title { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Latitude")]
            public double? Latitude { get { return GetField<double?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("Longitude")]
            public double? Longitude { get { return GetField<double?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("AttachedData")]
            public IList<IIncidentAttachedKind> AttachedData { get { return GetFieldObjectArray<SystemConfigurationManager.IncidentAttachedKind, IIncidentAttachedKind>(); } set { SetFieldArray(value); } }

            /// <inheritdoc/>
            public override void InitializeAllFields()
            {
                // Nullable fields are seeded with concrete values rather than null: Guid, Source
                // and Template get Guid.Empty and AlarmInstance gets 0.
                SetField("Guid", System.Guid.Empty);
                SetField("AlarmInstance", 0);
                SetField("Category", "");
                SetField("Data", "");
                SetField("Event", "");
                // EventEntities and References start as empty Guid lists, so adding ids does not
                // first require assigning a list.
                SetFieldArray<Guid>("EventEntities", new List<Guid>());
                SetField("FormattedText", "");
                SetField("Notes", "");
                SetFieldArray<Guid>("References", new List<Guid>());
                SetField("Source", System.Guid.Empty);
                SetField("Template", System.Guid.Empty);
                // Timestamp is seeded with DateTime.MinValue, not null, so code that looks for a
                // real time must treat MinValue as unset as well as null.
                SetField("Timestamp", System.DateTime.MinValue);
                SetField("Title", "");
                // Latitude and Longitude both start at 0.0, a valid coordinate, so an initialized
                // incident cannot be told apart from one actually placed at 0,0.
                SetField("Latitude", 0.0);
                SetField("Longitude", 0.0);
                // Holds the IncidentAttachedKind list, read back as that concrete type by the
                // AttachedData getter.
                SetFieldArray<IIncidentAttachedKind>("AttachedData", new List<IIncidentAttachedKind>());
            }

        }
        /// <summary>
        /// Body for the display call: which recipients should show which entities, plus display
        /// options.
        /// </summary>
        public class DisplayEntity : FieldObject, IDisplayEntity
        {
            /// <inheritdoc/>
            [Field("Recipients")]
            public IList<Guid> Recipients { get { return GetFieldArray<Guid>(); } set { SetFieldArray(value); } }

            /// <inheritdoc/>
            [Field("Entities")]
            public IList<Guid> Entities { get { return GetFieldArray<Guid>(); } set { SetFieldArray(value); } }

            /// <inheritdoc/>
            [Field("ForceDisplay")]
            public bool ForceDisplay { get { return GetField<bool>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("AnnotationMessage")]
            public string AnnotationMessage { get { return GetField(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("EnableAudio")]
            public bool EnableAudio { get { return GetField<bool>(); } set { SetField(value); } }

            /// <inheritdoc/>
            [Field("PlaybackTime")]
            public DateTime? PlaybackTime { get { return GetField<DateTime?>(); } set { SetField(value); } }

            /// <inheritdoc/>
            public override void InitializeAllFields()
            {
                // Recipients and Entities both start as empty Guid lists that callers fill with
                // entity ids.
                SetFieldArray<Guid>("Recipients", new List<Guid>());
                SetFieldArray<Guid>("Entities", new List<Guid>());
                // ForceDisplay and EnableAudio default to false, so the request asks for neither
                // unless they are set.
                SetField("ForceDisplay", false);
                SetField("AnnotationMessage", "");
                SetField("EnableAudio", false);
                // PlaybackTime uses DateTime.MinValue as its seed, mirroring IncidentData's
                // Timestamp, even though the property is nullable.
                SetField("PlaybackTime", System.DateTime.MinValue);
            }

        }
        #endregion
    }
    }
