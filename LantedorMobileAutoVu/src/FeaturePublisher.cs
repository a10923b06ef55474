using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Workspace.Attributes;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.AutoVu
{
    ///<Summary>
    /// See <see cref="FeaturePublisherBase"/> for details.
    ///</Summary>
    public sealed class FeaturePublisher : FeaturePublisherBase
    {
        public const string MainFeatureId = "{CC9F1A05-21A1-475E-B3C3-2AC0C409C412}";

        /// <summary>
        /// The getter builds a new list on each access, so edits to the returned list are not kept.
        /// </summary>
        public override List<FeatureDescriptor> FeatureDescriptors => new()
        {
            new FeatureDescriptor(new Guid(MainFeatureId), new Version(1, 1, 0, 0), "AutoVu", "This feature enables AutoVu support.")
            {
                EnabledByDefault = false,
                GeneralAvailability = true,
            },
        };
    }
}
