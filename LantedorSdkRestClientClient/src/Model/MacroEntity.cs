/*
 * Models a macro entity whose script settings are read and written as fields, and which can be run
 * on the server. ExecuteAsync sends a POST for the "Execute" action through the inherited request
 * transaction and hands the response back unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Macros", typeof(IMacroEntity), typeof(MacroEntity))]
    public class MacroEntity : Entity, IMacroEntity
    {
        public MacroEntity() : base("Macros") { }
        public MacroEntity(IEntity source) : base(source) { }

        [Field("Code")]
        [FieldValidFlags(ValidFlags.Configuration)]
        public string Code
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        [Field("ExecutionIntegrity")]
        [FieldValidFlags(ValidFlags.Configuration)]
        public string ExecutionIntegrity
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        [Field("Language")]
        [FieldValidFlags(ValidFlags.Configuration)]
        public string Language
        {
            // Language has only a getter, so it is read-only from this class even though it
            // carries the same Configuration flag as the editable fields.
            get { return GetField<string>(); }
        }

        [Field("LoadingStrategy")]
        [FieldValidFlags(ValidFlags.Configuration)]
        public string LoadingStrategy
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        [Field("MustBeSingleInstance")]
        [FieldValidFlags(ValidFlags.Configuration)]
        public bool MustBeSingleInstance
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Tries to execute the Macros.
        /// </summary>
        /// <returns></returns>
        public Task<IRestResponse> ExecuteAsync(CancellationToken? token = null)
        {
            // Identity callback: it wraps the raw response in a completed task, so the caller sees
            // exactly what the transaction produced.
            Task<IRestResponse> Callback(IRestResponse response)
            {
                return Task.FromResult(response);
            }

            // No body is sent (null), and the optional token is passed through as given, including
            // null.
            return ExecuteRequestTransactionAsync("Execute", "POST", null, Callback, token);
        }
    }
}
