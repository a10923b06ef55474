/*
 * Sends a POST action named "interfacemodulespecific" for the InterfaceModules entity route and
 * turns a successful reply into an InterfaceModuleSpecificResult. The request body is a field
 * object holding only the interface module type. The response handler is built first, then handed
 * with the JSON body and optional token to the inherited ExecuteRequestTransactionAsync. The
 * nested result type exposes two string fields by name.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    public class InterfaceModuleManager : EntityManager, IInterfaceModuleManager
    {
        /// <summary>
        /// Every action this manager sends goes to the route given to the base constructor.
        /// </summary>
        public InterfaceModuleManager() : base("v2/entities/InterfaceModules") { }

        /// <summary>
        ///This action gets from Interface Plugin the XmlInfo from the specified interface module type.
        ///</summary>  

        public Task<IInterfaceModuleSpecificResult> GetInterfaceModuleSpecificAsync(string interfaceModuleType, CancellationToken? token = null)
        {
            //function to process response
            var processResponse = new  System.Func<IRestResponse, Task<IInterfaceModuleSpecificResult>> (response =>
            {
                // Both 201 Created and 200 OK count as success; this handler returns null for any
                // other status, so callers must check the result for null.
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    var res = new InterfaceModuleSpecificResult();
                    // The result's fields are filled from the payload that Get returns on the
                    // response.
                    res.LoadFields(response.Get());
                    return Task.FromResult<IInterfaceModuleSpecificResult>(res);
                }
                

                return Task.FromResult<IInterfaceModuleSpecificResult>(null);

            });

            // The body carries just one field, keyed "InterfaceModuleType", set from the caller's
            // argument.
            FieldObject fieldObject = new FieldObject();
            fieldObject.SetField ("InterfaceModuleType", interfaceModuleType);
            return ExecuteRequestTransactionAsync("interfacemodulespecific", "POST", fieldObject.ToJson(), processResponse, token);
        }

        public class InterfaceModuleSpecificResult : FieldObject, IInterfaceModuleSpecificResult
        {

            /// <summary>Gets or sets the interface module type.</summary>
            [Field("InterfaceModuleType")]
            public string InterfaceModuleType { get { return GetField<string>("InterfaceModuleType"); } set { SetField(value, "InterfaceModuleType"); } }

            /// <summary>Gets or sets the Xml data to be used to replicate the hardware peripheral.</summary>
            [Field("XmlInfo")]
            public string XmlInfo { get { return GetField<string>("XmlInfo"); } set { SetField(value, "XmlInfo"); } }



            /// <summary>
            /// Both fields start as empty strings, so a fresh instance has each key present before
            /// any load.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("InterfaceModuleType", string.Empty);
                SetField("XmlInfo", string.Empty);

            }

        }
    }
}
