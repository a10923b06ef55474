using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAgentEntity
    /// </summary>
    public interface IAgentEntity : IEntity, IRestObject, IFieldObject
    {
        /// <summary>
        /// Gets the type of the agent.
        /// </summary>
        [Field("AgentType")]
        string AgentType
        {
            // AgentType is get-only.
            get;
        }

        /// <summary>
        /// Gets or sets the role unique identifier.
        /// </summary>
        [Field("RoleId")]
        [FieldValidFlags(2)]
        Guid RoleId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the server unique identifier.
        /// </summary>
        [Field("ServerId")]
        [FieldValidFlags(128)]
        Guid ServerId
        {
            // ServerId and ServerInfo carry FieldValidFlags(128), while the other properties carry
            // 2.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the server information.
        /// </summary>
        [Field("ServerInfo")]
        [FieldValidFlags(128)]
        string ServerInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the specific configuration XML.
        /// </summary>
        [Field("SpecificConfigXml")]
        [FieldValidFlags(2)]
        string SpecificConfigXml
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the XML data.
        /// </summary>
        [Field("XmlData")]
        [FieldValidFlags(2)]
        string XmlData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the agent database status asynchronous.
        /// </summary>
        /// <returns>Task&lt;IFieldObject&gt;</returns>
        Task<IFieldObject> GetAgentDatabaseStatusAsync();
    }
}
