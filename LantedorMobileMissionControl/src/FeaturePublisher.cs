namespace Lantedor.Mobile.MissionControl
{
    using System;
    using System.Collections.Generic;

    using Lantedor.Sdk.Rest.Client.Role.Config;
    using Lantedor.Workspace.Attributes;

    public sealed class FeaturePublisher : FeaturePublisherBase
    {
        /// <summary>
        /// Gets the feature descriptors.
        /// </summary>
        public override List<FeatureDescriptor> FeatureDescriptors => new List<FeatureDescriptor>
        {
            // Main Feature Descriptor
            new FeatureDescriptor(new Guid(MainFeatureId), new Version(1, 0, 0, 0), "Mission Control", "This feature enables Mission Control support.")
            {
                EnabledByDefault = true,
                GeneralAvailability = true,
            },
            // MC latest activity Feature Descriptor
            new FeatureDescriptor(new Guid(MCLatestActivityFeatureId), new Version(1, 0, 0, 0), "MC Latest Activity", "This feature enables the latest activity of an incident.")
            {
                EnabledByDefault = false,
                GeneralAvailability = false,
            },
        };

        /// <summary>
        /// Module's FeatureAvailability attribute also uses this id; new Guid parses it on every
        /// read, so it must stay a valid GUID string.
        /// </summary>
        public const string MainFeatureId = "{43de187a-5861-4eeb-b0f3-099192ba0e1b}";
        public const string MCLatestActivityFeatureId = "{46841ea7-7379-4f48-a061-2ae371a10e4b}";
    }
}
