using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Service entry point for <see cref="ILprUnit"/> entities queries.
    /// </summary>
    public class LprUnitManager : EntityManager, ILprUnitManager
    {
        /// <summary>
        /// The base route for LPR unit requests; enrollment is posted as a transaction under it.
        /// </summary>
        public LprUnitManager() : base("v2/entities/LprUnits") { }

        #region Requests

        /// <summary>
        /// Passes an enroll LprUnit request to Security Center.
        /// </summary>
        /// <param name="value">Enroll request.</param>
        public Task<IRestResponse> EnrollLprUnitAsync(IEnrollLprUnit value, CancellationToken? token = null)
        {
            // The raw response is returned without checking its status; callers decide whether the
            // enrollment succeeded.
            return ExecuteRequestTransactionAsync("enrolllprunit", "POST", value.ToJson(), response => Task.FromResult(response), token);
        }

        #endregion

        #region Models

        /// <summary>
        /// Fields for the message used to enroll a new <see cref="ILprUnit"/>.
        /// </summary>
        public class EnrollLprUnit : FieldObject, IEnrollLprUnit
        {
            /// <summary>
            /// The directory role managing this unit.
            /// </summary>
            [Field]
            public Guid Role
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            /// <summary>
            /// Name of the unit.
            /// </summary>
            [Field]
            public string UnitName
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// Network address of the unit.
            /// </summary>
            [Field]
            public string Address
            {
                get => GetField<string>();
                set => SetField(value);
            }
            /// <summary>
            /// TCP port associated with the network address.
            /// </summary>
            [Field]
            public int Port
            {
                get => GetField<int>();
                set => SetField(value);
            }
            /// <summary>
            /// Username used when logging into the unit.
            /// </summary>
            [Field]
            public string Username
            {
                get => GetField<string>();
                set => SetField(value);
            }
            /// <summary>
            /// Password used when logging into the unit.
            /// </summary>
            [Field]
            public string Password
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// Gives each field a default so that the serialized message always carries all six
            /// fields; a port of 0 and empty credentials mean none were given.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(Role), Guid.Empty);
                SetField(nameof(UnitName), "");
                SetField(nameof(Address), "");
                SetField(nameof(Port), 0);
                SetField(nameof(Username), "");
                // The password travels in the JSON body along with the other fields, so the
                // request content holds it in plain text.
                SetField(nameof(Password), "");
            }
        }


        #endregion
    }
}
