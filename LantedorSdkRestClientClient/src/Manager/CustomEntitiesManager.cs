using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Lists the custom entity type descriptors through the custom entities path.
    /// </summary>
    public class CustomEntitiesManager : EntityManager, ICustomEntitiesManager
    {
        public CustomEntitiesManager() : base("v2/entities/CustomEntities") { }

        /// <summary>
        ///This action queries Security Center for all the custom entity type descriptors defined in the application's plug-in(s).
        ///</summary>  

        public Task<System.Collections.ObjectModel.ObservableCollection<ICustomEntityTypeDescriptor>> GetTypeDescriptorsAsync()
        {
            // Fetches the "typedescriptors" relation as a collection of descriptors keyed by "Id".
            return GetFieldObjectRelationAsync<CustomEntityTypeDescriptor, ICustomEntityTypeDescriptor>("typedescriptors", "Id", false, true);
        }

        /// <summary>
        /// Holds one GUID for each of the add, delete, modify and view privileges on a custom
        /// entity type.
        /// </summary>
        public class CustomEntityTypeAccessPrivilege : FieldObject, ICustomEntityTypeAccessPrivilege
        {

            /// <summary>Gets Add permission.</summary>
            [Field("Add")]
            public System.Guid Add { get { return GetField<System.Guid>("Add"); } set { SetField(value, "Add"); } }

            /// <summary>Gets Delete permission.</summary>
            [Field("Delete")]
            public System.Guid Delete { get { return GetField<System.Guid>("Delete"); } set { SetField(value, "Delete"); } }

            /// <summary>Gets Modify permission.</summary>
            [Field("Modify")]
            public System.Guid Modify { get { return GetField<System.Guid>("Modify"); } set { SetField(value, "Modify"); } }

            /// <summary>Gets View permission.</summary>
            [Field("View")]
            public System.Guid View { get { return GetField<System.Guid>("View"); } set { SetField(value, "View"); } }


            /// <summary>
            /// All four start as Guid.Empty, so a privilege the response leaves out reads as the
            /// empty GUID and not as a missing field.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Add", System.Guid.Empty);
                SetField("Delete", System.Guid.Empty);
                SetField("Modify", System.Guid.Empty);
                SetField("View", System.Guid.Empty);
            }

        }

        /// <summary>
        /// Describes one custom entity type. Scalars, string lists, GUID lists and two nested
        /// objects are all read and written through the FieldObject field store under the names in
        /// the Field attributes.
        /// </summary>
        public class CustomEntityTypeDescriptor : FieldObject, ICustomEntityTypeDescriptor
        {
            /// <summary>Gets the custom reference entity type unique identification.</summary>
            [Field("Id")]
            public System.Guid Id { get { return GetField<System.Guid>("Id"); } set { SetField(value, "Id"); } }

            /// <summary>Gets the custom entity large icon unique identification.</summary>
            [Field("Icon")]
            public System.Guid Icon { get { return GetField<System.Guid>("Icon"); } set { SetField(value, "Icon"); } }

            /// <summary>Gets the custom entity small icon unique identification.</summary>
            [Field("SmallIcon")]
            public System.Guid SmallIcon { get { return GetField<System.Guid>("SmallIcon"); } set { SetField(value, "SmallIcon"); } }

            /// <summary>Gets the custom reference entity type name.</summary>
            [Field("Name")]
            public string Name { get { return GetField<string>("Name"); } set { SetField(value, "Name"); } }

            /// <summary>Gets the custom entity type version.</summary>
            [Field("Version")]
            public string Version { get { return GetField<string>("Version"); } set { SetField(value, "Version"); } }

            /// <summary>Gets the System Events that the custom entity is publishing.</summary>
            [Field("SupportedEvents")]
            public IList<string> SupportedEvents { get { return GetFieldArray<string>("SupportedEvents"); } set { SetFieldArray(value, "SupportedEvents"); } }

            /// <summary>Gets the custom Events that the custom entity is publishing.</summary>
            [Field("SupportedCustomEvents")]
            public IList<int> SupportedCustomEvents { get { return GetFieldArray<int>("SupportedCustomEvents"); } set { SetFieldArray(value, "SupportedCustomEvents"); } }

            /// <summary>Gets the list of event verbs for the supported child entities.</summary>
            [Field("ChildEntityTypesSupported")]
            public IList<string> ChildEntityTypesSupported { get { return GetFieldArray<string>("ChildEntityTypesSupported"); } set { SetFieldArray(value, "ChildEntityTypesSupported"); } }

            /// <summary>Gets the list of unique identifications of  supported child custom entity types.</summary>
            [Field("ChildCustomEntityTypesSupported")]
            public IList<System.Guid> ChildCustomEntityTypesSupported { get { return GetFieldArray<System.Guid>("ChildCustomEntityTypesSupported"); } set { SetFieldArray(value, "ChildCustomEntityTypesSupported"); } }

            /// <summary>Gets the supported capabilities.</summary>
            [Field("Capabilities")]
            public IList<string> Capabilities { get { return GetFieldArray<string>("Capabilities"); } set { SetFieldArray(value, "Capabilities"); } }

            /// <summary>Gets the required permissions to create, modify, delete and view a reference entity of this type.</summary>
            [Field("AccessPrivileges")]
            public ICustomEntityTypeAccessPrivilege AccessPrivileges { get { return GetFieldObject<CustomEntityTypeAccessPrivilege, ICustomEntityTypeAccessPrivilege>("AccessPrivileges"); } set { SetFieldObject(value, "AccessPrivileges"); } }

            /// <summary>Gets the custom properties supported for this entity type.</summary>
            [Field("Properties")]
            public IFieldObject Properties { get { return GetFieldObject<FieldObject, IFieldObject>("Properties"); } set { SetFieldObject(value, "Properties"); } }

            /// <summary>Gets or sets a value indicating whether the entity type is single instance.</summary>
            [Field("SingleInstance")]
            public bool SingleInstance { get { return GetField<bool>("SingleInstance"); } set { SetField(value, "SingleInstance"); } }

            /// <summary>Gets the large icon associated with the type descriptor.</summary>
            [Field("IconImage")]
            public string IconImage { get { return GetField<string>("IconImage"); } set { SetField(value, "IconImage"); } }

            /// <summary>Gets the small icon associated with the type descriptor.</summary>
            [Field("SmallIconImage")]
            public string SmallIconImage { get { return GetField<string>("SmallIconImage"); } set { SetField(value, "SmallIconImage"); } }


            /// <summary>
            /// Every field gets a default, so a descriptor loaded from a partial response still
            /// gives empty values and empty lists rather than missing entries.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", System.Guid.Empty);
                SetField("Icon", System.Guid.Empty);
                SetField("SmallIcon", System.Guid.Empty);
                SetField("Name", string.Empty);
                SetField("Version", string.Empty);
                // Each list starts as a new empty list, so no two descriptors share one list
                // instance.
                SetFieldArray("SupportedEvents", new List<string>());
                SetFieldArray("SupportedCustomEvents", new List<int>());
                SetFieldArray("ChildEntityTypesSupported", new List<string>());
                SetFieldArray("ChildCustomEntityTypesSupported", new List<System.Guid>());
                SetFieldArray("Capabilities", new List<string>());
                {
                    // The nested privilege object is created and set to its own defaults before it
                    // is attached, so AccessPrivileges is never absent on a fresh descriptor.
                    var fieldObject = new CustomEntityTypeAccessPrivilege();
                    fieldObject.InitializeAllFields();
                    SetFieldObject("AccessPrivileges", fieldObject);
                }
                {
                    // Properties is a plain FieldObject with no fixed fields; it is still
                    // initialized so reads return an empty object.
                    var fieldObject = new FieldObject();
                    fieldObject.InitializeAllFields();
                    SetFieldObject("Properties", fieldObject);
                }
                // Defaults to false, so a type counts as multi-instance unless the server says
                // otherwise.
                SetField("SingleInstance", false);
                SetField("IconImage", string.Empty);
                SetField("SmallIconImage", string.Empty);
            }

        }
    }
}
