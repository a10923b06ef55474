using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Attributes;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// OutputBehavior Entity
    /// </summary>
    [EntityType(KnownEntityFolderNames.OutputBehaviors, typeof(IOutputBehaviorEntity), typeof(OutputBehaviorEntity))]
    public class OutputBehaviorEntity : Entity, IOutputBehaviorEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputBehaviorEntity" /> class.
        /// </summary>
        public OutputBehaviorEntity() : base(KnownEntityFolderNames.OutputBehaviors)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputBehaviorEntity" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public OutputBehaviorEntity(IEntity source) : base(source)
        {
        }
    }
}
