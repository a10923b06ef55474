using System;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Marks a type that is used only when the server has the feature enabled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class FeatureAvailabilityAttribute : Attribute
    {
        public FeatureAvailabilityAttribute(string featureId)
        {
            FeatureId = new Guid(featureId);
        }

        public Guid FeatureId { get; }
    }
}
