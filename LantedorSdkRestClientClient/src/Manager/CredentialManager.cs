using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Wraps the credential actions that decode card data or look up a credential, with each call
    /// sent as a POST transaction to a named action.
    /// </summary>
    public class CredentialManager : EntityManager, ICredentialManager
    {
        public CredentialManager() : base("v2/entities/Credentials") { }

        /// <summary>
        ///This action requests Security Center to decode a forwarded card data string into a credential setup for an unknown card format.
        ///</summary>  

        public Task<IDecodedCredential> DecodeUnknownCredentialAsync(string xmlData, CancellationToken? token = null)
        {
            //function to process response
            var processResponse = new  System.Func<IRestResponse, Task<IDecodedCredential>> (response =>
            {
                // Both 200 and 201 count as success, so the result is read the same way whether
                // the server says it created something or just answered.
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    var res = new DecodedCredential();
                    res.LoadFields(response.Get());
                    return Task.FromResult<IDecodedCredential>(res);
                }
                

                // Any other status gives a completed task with a null result instead of an
                // exception, so callers must check for null.
                return Task.FromResult<IDecodedCredential>(null);

            });

            // The body has a single "XmlData" field; the string is sent as given, with no check
            // here for null or valid XML.
            FieldObject fieldObject = new FieldObject();
            fieldObject.SetField ("XmlData", xmlData);
            // The request goes to the "decodeunknowncredential" action under this manager's
            // credentials path, and the callback above turns the response into the result.
            return ExecuteRequestTransactionAsync("decodeunknowncredential", "POST", fieldObject.ToJson(), processResponse, token);
        }

        /// <summary>
        ///The WIETAMT action requests Security Center migrates the specified Wiegand facility and card number into a credential. No duplicate credential is created.
        ///</summary>  

        public Task<IUndecodedWeigandInfo> GetUndecodedWiegandUniqueWorkflowAsync(
            System.Guid format, 
            long facility, 
            long cardNumber, 
            CancellationToken? token = null)
        {
            //function to process response
            var processResponse = new System.Func<IRestResponse, Task<IUndecodedWeigandInfo>>(response =>
            {
                // As in the decode call, 200 and 201 are both treated as success.
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    var res = new UndecodedWeigandInfo();
                    res.LoadFields(response.Get());
                    return Task.FromResult<IUndecodedWeigandInfo>(res);
                }


                // A failed status comes back as null rather than an exception.
                return Task.FromResult<IUndecodedWeigandInfo>(null);

            });

            FieldObject fieldObject = new FieldObject();
            // The three field names must match what the server action expects; a format GUID, a
            // facility and a card number go into one JSON object.
            fieldObject.SetField("Format", format);
            fieldObject.SetField("Facility", facility);
            fieldObject.SetField("CardNumber", cardNumber);
            return ExecuteRequestTransactionAsync("undecodedwieganduniqueworkflow", "POST", fieldObject.ToJson(), processResponse, token);
        }

        /// <summary>
        /// The response object for the Wiegand lookup; only "UniqueId" is mapped.
        /// </summary>
        public class UndecodedWeigandInfo : FieldObject, IUndecodedWeigandInfo
        {

            /// <summary>Gets the unique identifier of the first unused credential that can be assigned to the new unknown credential.</summary>
            [Field("UniqueId")]
            public string UniqueId { get { return GetField<string>("UniqueId"); } set { SetField(value, "UniqueId"); } }

            /// <summary>
            /// The default is an empty string, not null, so the field exists even when the response
            /// leaves it out.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("UniqueId", string.Empty);
                
            }

        }

        public class DecodedCredential : FieldObject, IDecodedCredential
        {

            /// <summary>Gets the GUID of the decoded credential.</summary>
            [Field("Format")]
            public string Format { get { return GetField<string>("Format"); } set { SetField(value, "Format"); } }

            /// <summary>Gets the decoded credential value.</summary>
            [Field("Code")]
            public string Code { get { return GetField<string>("Code"); } set { SetField(value, "Code"); } }



            /// <summary>
            /// Both fields start as empty strings so reads never hit a missing field.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Format", string.Empty);
                SetField("Code", string.Empty);

            }

        }
    }
}
