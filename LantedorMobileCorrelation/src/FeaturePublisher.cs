using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Workspace.Attributes;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Correlation
{
    /// <summary>
    /// Feature publisher class for custom feature.
    /// </summary>
    public sealed class FeaturePublisher : FeaturePublisherBase
    {
        /// <summary>
        /// Main feature Id.
        /// </summary>
        public const string MainFeatureId = "{75EFFFF2-500C-45BB-9C39-2A86BB5BFBA7}";

        /// <inheritdoc/>
        public override List<FeatureDescriptor> FeatureDescriptors => new List<FeatureDescriptor>
        {
            new FeatureDescriptor(new Guid(MainFeatureId), new Version(1, 0, 0, 0),
                "Correlation", "This feature enables correlation support.")
            {
                // The feature is published as neither enabled by default nor generally available,
                // and each read of the property builds a fresh list.
                EnabledByDefault = false,
                GeneralAvailability = false,
            }
        };
    }
}
