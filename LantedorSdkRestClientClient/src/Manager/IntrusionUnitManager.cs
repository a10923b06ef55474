using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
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
    /// Service entry point for <see cref="IIntrusionUnit"/> entities queries.
    /// </summary>
    public class IntrusionUnitManager : EntityManager, IIntrusionUnitManager
    {
        /// <summary>
        /// The base route for every request this manager sends; the enroll call below runs as a
        /// transaction under it.
        /// </summary>
        public IntrusionUnitManager() : base("v2/entities/IntrusionUnits") { }

        #region Requests

        /// <summary>
        /// Passes an enroll intrusion unit request to Security Center.
        /// </summary>
        /// <param name="value">Enroll request.</param>
        public Task<IRestResponse> EnrollIntrusionUnitAsync(IEnrollIntrusionUnit value, CancellationToken? token = null)
        {
            // The response is passed back as is, with no status check here, so callers must
            // inspect the status code themselves to detect a rejected enrollment.
            return ExecuteRequestTransactionAsync("enrollintrusionunit", "POST", value.ToJson(), response => Task.FromResult(response), token);
        }

        #endregion

        #region Models

        /// <summary>
        /// Fields for the message used to enroll a new <see cref="IIntrusionUnit"/>.
        /// </summary>
        public class EnrollIntrusionUnit : FieldObject, IEnrollIntrusionUnit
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
            /// Entity that will be created for the unit. If set to empty it will be considered as an exclusion during the enrollment.
            /// </summary>
            [Field]
            public Guid ExtensionId
            {
                get => GetField<Guid>();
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
            /// Serial number of the unit.
            /// </summary>
            [Field]
            public string Serial
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// True when it's explicitly requested in which case no attempt is made to connect to the unit. It should be noted that, by default, Security Center will not connect to a newly enrolled emulated intrusion panel. Therefore, pass true to avoid error caused by the lack of connection.
            /// </summary>
            [Field]
            public bool? CreateEvenWhenUnconnected
            {
                get => GetField<bool?>();
                set => SetField(value);
            }

            /// <summary>
            /// Name of the manufacturer of the unit. Required for emulated intrusion panels.
            /// </summary>
            [Field]
            public string Manufacturer
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// Name of the unit. Required for emulated intrusion panels.
            /// </summary>
            [Field]
            public string Product
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// List of additional properties, expressed as a JSON string.
            /// </summary>
            [Field]
            public string Settings
            {
                get => GetField<string>();
                set => SetField(value);
            }
            /// <summary>
            /// Name of the addressable alarm panel that must be linked with the unit.
            /// </summary>
            [Field]
            public string AlarmPanelName
            {
                get => GetField<string>();
                set => SetField(value);
            }
            /// <summary>
            ///  When enrolling a Paradox EVO panel, if no partition exists and this field has been set, the panel enrollled will create a new partition
            ///  that will be named after this field.
            /// </summary>
            [Field]
            public Guid? Partition
            {
                get => GetField<Guid?>();
                set => SetField(value);
            }
            /// <summary>
            /// TCP port associated with the network address.
            /// </summary>
            [Field]
            public int? Port
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            /// <summary>
            /// Puts every field into a known default so that each one appears in the serialized
            /// request; empty strings and Guid.Empty stand for "not supplied".
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(Role), Guid.Empty);
                SetField(nameof(ExtensionId), Guid.Empty);
                SetField(nameof(Address), "");
                SetField(nameof(Serial), "");
                // False by default, so a connection attempt is made unless the caller opts out;
                // emulated panels need this set to true.
                SetField(nameof(CreateEvenWhenUnconnected), false);
                SetField(nameof(Manufacturer), "");
                SetField(nameof(Product), "");
                SetField(nameof(Settings), "");
                SetField(nameof(AlarmPanelName), "");
                // Partition is nullable, but it defaults to Guid.Empty rather than null, so the
                // field is sent as an empty id instead of being left out.
                SetField(nameof(Partition), Guid.Empty);
                // A port of 0 is the default here, even though Port is nullable.
                SetField(nameof(Port), 0);
            }
        }

        #endregion
    }
}
