/*
 * Models a content-file entity whose properties are named fields kept by the Entity base, and adds
 * three server calls. GetAttributesAsync loads the Attributes relation as RuleAttribute objects,
 * and each of those can hold a list of RuleTranslation objects. AddPlateAsync posts a JSON body to
 * Plate and returns the raw response. GetRolesAsync fetches Roles and passes the response to dal,
 * which turns an OK reply into a list of GUIDs and throws on any other status. The two
 * constructors take either an entity type name or an existing entity, so subclasses decide which
 * type they are.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class ContentFileEntity : Entity, IContentFileEntity
    {
        [Field("Password")]
        public string Password
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("Path")]
        public string Path
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// Schema has a getter only, so callers cannot change it through this class.
        /// </summary>
        [Field("Schema")]
        public string Schema
        {
            get
            {
                return GetField();
            }
        }

        [Field("SupportsEditor")]
        public bool SupportsEditor
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("UserName")]
        public string UserName
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// The type name passed here goes to the base, so each subclass passes its own name.
        /// </summary>
        public ContentFileEntity(string entityType) : base(entityType)
        {
        }

        /// <summary>
        /// Builds this typed view from an entity that is already loaded, for example one returned
        /// by a generic query.
        /// </summary>
        public ContentFileEntity(IEntity source) : base(source)
        {
        }

        public Task<ObservableCollection<IRuleAttribute>> GetAttributesAsync()
        {
            // Reads the Attributes relation keyed by Id and wraps each item as a RuleAttribute.
            // GetModulesAsync in the role entity passes the same first flag but true as the last
            // flag.
            return GetFieldObjectRelationAsync<RuleAttribute, IRuleAttribute>("Attributes", "Id", true, false);
        }

        public Task<IRestResponse> AddPlateAsync(IFieldObject value, CancellationToken? token = default)
        {
            // The body is value.ToJson(false), so a null value throws before any request is sent.
            // The callback returns the response unchanged, so this call does not check the status
            // and the caller has to inspect it.
            return ExecuteRequestTransactionAsync<IRestResponse>("Plate", "POST", value.ToJson(false), response =>
            {
                return Task.FromResult(response);
            }, token);
        }

        public Task<List<Guid>> GetRolesAsync()
        {
            // Sends a GET to Roles with no body and uses dal to decode the reply.
            return ExecuteRequestTransactionAsync("Roles", "GET", null, dal);
        }

        /// <summary>
        /// Converts a Roles reply into GUIDs. Because it is internal static, other code in this
        /// assembly can reuse it as a response callback.
        /// </summary>
        internal static Task<List<Guid>> dal(IRestResponse response)
        {
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return Task.FromResult(response.Get<List<Guid>>());
            }
            // A non-OK reply is rethrown as a RestResponseException that carries only the status
            // code, so the response body is not passed on.
            throw new RestResponseException(new RestResponse(response.StatusCode, false, null), null);
        }

        /// <summary>
        /// A From/To string pair that is stored in a RuleAttribute's Translations array.
        /// </summary>
        public class RuleTranslation : FieldObject, IRuleTranslation
        {
            [Field("From")]
            public string From
            {
                get
                {
                    return GetField();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("To")]
            public string To
            {
                get
                {
                    return GetField();
                }

                set
                {
                    SetField(value);
                }
            }

            /// <summary>
            /// Sets both fields to empty strings, so a new translation holds empty values rather
            /// than absent ones.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("From", "");
                SetField("To", "");
            }
        }

        /// <summary>
        /// Describes one rule attribute: a key, whether it is mandatory, a default value, an int
        /// Start and Length, a date format and a list of translations.
        /// </summary>
        public class RuleAttribute : FieldObject, IRuleAttribute
        {
            [Field("IsMandatory")]
            public bool IsMandatory
            {
                get
                {
                    return GetField<bool>();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("Key")]
            public string Key
            {
                get
                {
                    return GetField();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("DefaultValue")]
            public string DefaultValue
            {
                get
                {
                    return GetField();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("Length")]
            public int Length
            {
                get
                {
                    return GetField<int>();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("Start")]
            public int Start
            {
                get
                {
                    return GetField<int>();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("DateFormat")]
            public string DateFormat
            {
                get
                {
                    return GetField();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("Translations")]
            public IList<IRuleTranslation> Translations
            {
                get
                {
                    // Each stored array element is wrapped as a RuleTranslation and exposed
                    // through IRuleTranslation.
                    return GetFieldObjectArray<RuleTranslation, IRuleTranslation>();
                }

                set
                {
                    SetFieldArray(value);
                }
            }

            /// <summary>
            /// The defaults are false, empty strings, zeros and an empty translation list, so
            /// Translations is never missing on a new attribute.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("IsMandatory", false);
                SetField("Key", "");
                SetField("DefaultValue", "");
                SetField("Length", 0);
                SetField("Start", 0);
                SetField("DateFormat", "");
                SetFieldArray("Translations", new List<IRuleTranslation>());
            }
        }
    }
}
