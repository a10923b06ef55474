using System;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Names a type of the assembly as taking part in a feature of the workspace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type type, string feature)
        {
            Type = type;
            Feature = feature;
        }

        public Type Type { get; }

        public string Feature { get; }
    }
}
