using System;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Names the <see cref="FeaturePublisherBase"/> whose features a module registers with the
    /// server before it loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class FeaturePublishingAttribute : Attribute
    {
        public FeaturePublishingAttribute(Type publisherType)
        {
            PublisherType = publisherType;
        }

        public Type PublisherType { get; }
    }
}
