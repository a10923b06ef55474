namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Registers the "ThreatLevels" collection name with the interface and concrete type, so
    /// responses for that collection can be materialized as this class.
    /// </summary>
    [EntityType
    (
        "ThreatLevels",
        typeof(IThreatLevelEntity),
        typeof(ThreatLevelEntity)
    )]
    public class ThreatLevelEntity : Entity, IThreatLevelEntity
    {
        [Field("Color")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public string Color
        {
            // Reads the raw JSON token and casts it, so a missing or null field yields null rather
            // than throwing.
            get => (string)GetField(nameof(Color));
            set => SetField((JToken)value, nameof(Color));
        }

        [Field("Level")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public int Level
        {
            // Level is read as an int; a missing field falls back to whatever GetField<int>
            // returns for absent values.
            get => GetField<int>(nameof(Level));
            set => SetField(value, nameof(Level));
        }

        public ThreatLevelEntity() : base("ThreatLevels")
        {
            // basic constructor
        }

        public ThreatLevelEntity(IEntity source) : base(source)
        {
            // Construct from service response
        }

        /// <summary>
        /// Activate the threat level.
        /// Activates a specified threat level. The system transitions into the activated threat level and sets the system variable $Entity.Threat_Level$ to the name of that threat level.
        /// This action requires the following privileges: Control threat level.</summary>
        /// <param name="target">The GUID of the threat level that should be activated. Use settings/activeThreatLevel to retrieve the current threat level.</param>
        /// <param name="recursive">An optional Boolean value that specifies if $Entity.Threat_Level$ is set in all the partition to which the caller has access.</param>
        /// <param name="token"></param>
        /// <returns>Returns a RestResponse object.</returns>
        /// <exception cref="UnknownEntityException"></exception>
        /// <exception cref="ForbiddenResourceException"></exception>
        /// <exception cref="EntityNotFoundException"></exception>
        /// <exception cref="Exception"></exception>
        /// <exception cref="UnknownActionException">When service doesn't not support action</exception>
        public Task<IRestResponse> ActivateAsync(Guid target, bool recursive, CancellationToken? token = null)
        {
            // The response is handed back unchanged; the action has no payload worth parsing here.
            Func<IRestResponse, Task<IRestResponse>> processResponse = response => Task.FromResult(response);

            var body = new FieldObject();
            // Target and Recursive are serialized into a single JSON body; the field names must
            // match what the service's Activate action expects.
            body.SetField("Target", (JToken)target);
            body.SetField("Recursive", (JToken)recursive);

            // ToJson(false) produces the body text; the action name selects the endpoint under
            // this threat level, and unsupported actions surface as UnknownActionException.
            return ExecuteRequestTransactionAsync("Activate", "POST", body.ToJson(false), processResponse, token);
        }

        /// <summary>
        /// Deactivate the threat level.
        /// Deactivates a specified threat level. The system transitions into the normal state and sets the system variable $Entity.Threat_Level$ to an empty string.
        /// This action requires the following privileges: Control threat level.
        /// </summary>
        /// <param name="target">The GUID of the threat level that should be deactivated. Use settings/activeThreatLevel to retrieve the current threat level.</param>
        /// <param name="recursive">An optional Boolean value that specifies if $Entity.Threat_Level$ is set in all the partition to which the caller has access.</param>
        /// <param name="token"></param>
        /// <returns>Returns a RestResponse object or HTTP exception.</returns>
        /// <exception cref="UnknownEntityException"></exception>
        /// <exception cref="ForbiddenResourceException"></exception>
        /// <exception cref="EntityNotFoundException"></exception>
        /// <exception cref="Exception"></exception>
        /// <exception cref="UnknownActionException">When service doesn't not support action</exception>
        public Task<IRestResponse> DeactivateAsync(Guid target, bool recursive, CancellationToken? token = null)
        {
            // Same pass-through handling as ActivateAsync; callers inspect the response
            // themselves.
            Func<IRestResponse, Task<IRestResponse>> processResponse = response => Task.FromResult(response);

            var body = new FieldObject();
            // Body shape is identical to ActivateAsync; only the action name differs.
            body.SetField("Target", (JToken)target);
            body.SetField("Recursive", (JToken)recursive);

            // Recursive false limits the change to the caller's current partition scope.
            return ExecuteRequestTransactionAsync("Deactivate", "POST", body.ToJson(false), processResponse, token);
        }
    }
}
