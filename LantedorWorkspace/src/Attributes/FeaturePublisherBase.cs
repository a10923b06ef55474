using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Role.Config;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// The features a module brings.
    /// </summary>
    public abstract class FeaturePublisherBase
    {
        public abstract List<FeatureDescriptor> FeatureDescriptors { get; }
    }
}
