/*
 * AlarmManager sends alarm actions to the server: force-acknowledge, investigate, forward, edit
 * context, nack, acknowledge and force-acknowledge-all. Its constructor gives the EntityManager
 * base the path "v2/entities/Alarms". On the main path, a method builds a JSON body with
 * FieldObject and calls ExecuteRequestTransactionAsync with a lower-case action name. The response
 * goes through a pass-through deserializer, so callers get the raw IRestResponse. Four methods
 * check Client.RestVersion first, and below 2.2 they call per-instance URLs under
 * "v2/reports/alarms" on Client.Rest instead.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Implements IAlarmManager; the Client and ExecuteRequestTransactionAsync members it relies on
    /// come from EntityManager.
    /// </summary>
    public class AlarmManager
        : EntityManager, IAlarmManager
    {
        /// <summary>
        /// The base path is fixed here, so every transaction this class sends is named relative to
        /// "v2/entities/Alarms".
        /// </summary>
        public AlarmManager()
            : base("v2/entities/Alarms")
        {
        }

        /// <summary>
        /// Force acknowledges an alarm
        /// </summary>
        public Task<IRestResponse> ForceAckAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = default(CancellationToken?))
        {
            // Identity deserializer: the response is handed back untouched, so the caller must
            // inspect its status itself.
            Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
            {
                return Task.FromResult(response);
            };

            // Field names are PascalCase here, while the legacy bodies below use lower-case keys;
            // the server reads them as given.
            var json = new FieldObject();
            json.SetField("AlarmId", alarmId);
            json.SetField("InstanceId", instanceId);

            // This method has no version check, so the transaction is sent even when RestVersion
            // is below 2.2.
            return ExecuteRequestTransactionAsync<IRestResponse>("forceackalarm", "POST", json.ToJson(), deserializeResponse, token);
        }

        /// <summary>
        /// Acknolewdges an alarm as investigated
        /// </summary>
        public Task<IRestResponse> InvestigateAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = default(CancellationToken?))
        {
            // Version comparison picks the endpoint: RestVersion 2.1 takes the legacy URL, while
            // 2.2 or 3.0 takes the transaction, because 2.2 >= 2.2.
            if (Client.RestVersion >= new Version(2, 2))
            {
                Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
                {
                    return Task.FromResult(response);
                };

                var json = new FieldObject();
                json.SetField("AlarmId", alarmId);
                json.SetField("InstanceId", instanceId);

                // The legacy branch below sends an empty object "{}" and identifies the alarm only
                // by instanceId in the URL; alarmId is not sent there.
                return ExecuteRequestTransactionAsync<IRestResponse>("investigatealarm", "POST", json.ToJson(), deserializeResponse, token);
            }
            else
                // Previous endpoint
                return Client.Rest.ExecuteRequestAsync($"v2/reports/alarms/{instanceId}/investigate", "POST", "{}", null);
        }

        /// <summary>
        /// Forwards an alarm to the specified user
        /// </summary>
        public Task<IRestResponse> ForwardAlarmAsync(int instanceId, IList<Guid> recipients, CancellationToken? token = default(CancellationToken?))
        {
            // Same 2.2 threshold as InvestigateAlarmAsync; the two branches differ in body shape
            // as well as in URL.
            if (Client.RestVersion >= new Version(2, 2))
            {
                Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
                {
                    return Task.FromResult(response);
                };

                var json = new FieldObject();
                json.SetField("InstanceId", instanceId);
                // Recipients is written as a JSON array field; an empty list yields an empty
                // array.
                json.SetFieldArray("Recipients", recipients);

                return ExecuteRequestTransactionAsync<IRestResponse>("forwardalarm", "POST", json.ToJson(), deserializeResponse, token);
            }
            else
            {
                // Previous endpoint
                var json = new JObject();

                // Copies each recipient Guid into a JArray for the legacy body.
                var sjson = new JArray();
                foreach (var item in recipients)
                    sjson.Add(item);

                // The legacy body has the single key "recipients", and instanceId travels in the
                // URL path.
                json.Add("recipients", sjson);
                return Client.Rest.ExecuteRequestAsync($"v2/reports/alarms/{instanceId}/forward", "POST", json.ToString(), null);
            }
        }

        /// <summary>
        /// Edit the alarm context string
        /// </summary>
        public Task<IRestResponse> EditAlarmContextAsync(Guid alarmId, int instanceId, string context, CancellationToken? token = default(CancellationToken?))
        {
            // From 2.2 the request carries AlarmId, InstanceId and Context; below 2.2 only the
            // context string is sent.
            if (Client.RestVersion >= new Version(2, 2))
            {
                Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
                {
                    return Task.FromResult(response);
                };

                var json = new FieldObject();
                json.SetField("AlarmId", alarmId);
                json.SetField("InstanceId", instanceId);
                json.SetField("Context", context);

                return ExecuteRequestTransactionAsync<IRestResponse>("editalarmcontext", "POST", json.ToJson(), deserializeResponse, token);
            }
            else
            {
                // Previous endpoint
                var json = new JObject();
                // The legacy body holds only the context text; the alarm is addressed by
                // instanceId in the URL.
                json.Add("context", context);
                return Client.Rest.ExecuteRequestAsync($"v2/reports/alarms/{instanceId}/editcontext", "POST", json.ToString(), null);
            }
        }

        /// <summary>
        /// Nacknowledges an alarm
        /// </summary>
        public Task<IRestResponse> NackAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = default(CancellationToken?))
        {
            // Same shape as AckAlarmAsync but with the "nackalarm" action and the legacy "/nack"
            // suffix.
            if (Client.RestVersion >= new Version(2, 2))
            {
                Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
                {
                    return Task.FromResult(response);
                };

                var json = new FieldObject();
                json.SetField("AlarmId", alarmId);
                json.SetField("InstanceId", instanceId);

                return ExecuteRequestTransactionAsync<IRestResponse>("nackalarm", "POST", json.ToJson(), deserializeResponse, token);
            }
            else
                // Previous endpoint
                return Client.Rest.ExecuteRequestAsync($"v2/reports/alarms/{instanceId}/nack", "POST", "{}", null);
        }

        /// <summary>
        /// Acknowledges an alarm
        /// </summary>
        public Task<IRestResponse> AckAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = default(CancellationToken?))
        {
            // From 2.2 both alarmId and instanceId are sent; the legacy "/ack" URL uses instanceId
            // alone with an "{}" body.
            if (Client.RestVersion >= new Version(2, 2))
            {
                Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
                {
                    return Task.FromResult(response);
                };

                var json = new FieldObject();
                json.SetField("AlarmId", alarmId);
                json.SetField("InstanceId", instanceId);

                return ExecuteRequestTransactionAsync<IRestResponse>("ackalarm", "POST", json.ToJson(), deserializeResponse, token);
            }
            else
                // Previous endpoint
                return Client.Rest.ExecuteRequestAsync($"v2/reports/alarms/{instanceId}/ack", "POST", "{}", null);
        }

        /// <summary>
        /// Force acknowledges all active alarms
        /// </summary>
        public Task<IRestResponse> ForceAckAllAlarmsAsync(CancellationToken? token = default(CancellationToken?))
        {
            // The response is passed back unchanged, as in the other methods.
            Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
            {
                return Task.FromResult(response);
            };

            // No per-alarm fields exist for this action, so the body argument is null instead of a
            // FieldObject.
            return ExecuteRequestTransactionAsync<IRestResponse>("forceackallalarms", "POST", null, deserializeResponse, token);
        }
    }
}
