using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents an agent entity.
    /// </summary>
    [EntityType("Agents", typeof(IAgentEntity), typeof(AgentEntity))]
    public class AgentEntity : Entity, IAgentEntity
    {
        #region Fields

        /// <summary>
        /// Agent type.
        /// </summary>
        [Field("AgentType")]
        public string AgentType
        {
            // AgentType has no setter and no valid-flags attribute, unlike the other fields in
            // this class.
            get { return GetField("AgentType"); }
        }

        /// <summary>
        /// Key to the role entity. Roles define the permissions.
        /// </summary>
        [Field("RoleId")]
        [FieldValidFlags((uint)ChangeType.Information)]
        public Guid RoleId
        {
            get { return GetField<Guid>("RoleId"); }
            set { SetField(value, "RoleId"); }
        }

        /// <summary>
        /// Key to the server entity this agent is associated to.
        /// </summary>
        [Field("ServerId")]
        [FieldValidFlags((uint)ChangeType.ServerInformation)]
        public Guid ServerId
        {
            // ServerId and ServerInfo both carry ChangeType.ServerInformation rather than
            // ChangeType.Information.
            get { return GetField<Guid>("ServerId"); }
            set { SetField(value, "ServerId"); }
        }
        
        /// <summary>
        /// Server information.
        /// </summary>
        [Field("ServerInfo")]
        [FieldValidFlags((uint)ChangeType.ServerInformation)]
        public string ServerInfo
        {
            get { return GetField("ServerInfo"); }
            set { SetField(value, "ServerInfo"); }
        }

        /// <summary>
        /// Specific Config Xml.
        /// </summary>
        [Field("SpecificConfigXml")]
        [FieldValidFlags((uint)ChangeType.Information)]
        public string SpecificConfigXml
        {
            get { return GetField("SpecificConfigXml"); }
            // The value is stored as a plain string, and no XML check happens in this setter.
            set { SetField(value, "SpecificConfigXml"); }
        }

        /// <summary>
        /// Gets or sets the XML data.
        /// </summary>
        /// <value>
        /// The XML data.
        /// </value>
        [Field("XmlData")]
        [FieldValidFlags((uint)ChangeType.Information)]
        public string XmlData
        {
            get { return GetField("XmlData"); }
            // XmlData and SpecificConfigXml are separate fields, each stored under its own name.
            set { SetField(value, "XmlData"); }
        }

        #endregion
        #region Constructors

        /// <summary> 
        /// Initializes a new instance of the <see cref="AgentEntity"/> class.
        /// </summary> 
        public AgentEntity() : base("Agents")
        {
        } 

        /// <summary> 
        /// Initializes a new instance of the <see cref="AgentEntity" /> class. 
        /// </summary> 
        /// <param name="source">The source entity.</param>
        public AgentEntity(IEntity source) : base(source)
        {
        }
        #endregion

        #region Relations
        #region Data
        #region Methods

        /// <summary>
        /// Fields that are related to the agent database.
        /// </summary>
        public async Task<IFieldObject> GetAgentDatabaseStatusAsync()
        {
            // The status is read as a data relation called "DatabaseStatus". It is built as a
            // FieldObject and exposed only through IFieldObject, not as a field of this entity.
            return await GetDataRelationAsync<FieldObject, IFieldObject>("DatabaseStatus").ConfigureAwait(false);
        }

        #endregion
        #endregion
        #endregion
    }
}
