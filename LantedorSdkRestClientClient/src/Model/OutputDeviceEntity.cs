/*
 * Adds a writable OutputState field to DeviceEntity and a TriggerOutputAsync command that posts
 * the chosen output behavior as a JSON body through the transaction helper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class OutputDeviceEntity : DeviceEntity, IOutputDeviceEntity
    {
        [Field("OutputState")]
        [FieldValidFlags(0x1 << 10)]
        public string OutputState
        {
            get => GetField();
            set => SetField(value);
        }

        public OutputDeviceEntity()
        {
        }

        public OutputDeviceEntity(IEntity source) : base(source)
        {
        }

        public Task<IRestResponse> TriggerOutputAsync(Guid outputBehaviorId, CancellationToken? token = null)
        {
            // Returns the response unchanged, so no parsing or checking of the result happens
            // here.
            Task<IRestResponse> ProcessResponse(IRestResponse response) => Task.FromResult(response);

            // The body is a fresh FieldObject holding a single entry, "OutputBehaviorId", set from
            // the argument. It is serialized with ToJson(false) before it is sent.
            var body = new FieldObject();
            body.SetField("OutputBehaviorId", outputBehaviorId);

            return ExecuteRequestTransactionAsync<IRestResponse>("TriggerOutput", "POST", body.ToJson(false), ProcessResponse, token);
        }
    }
}
