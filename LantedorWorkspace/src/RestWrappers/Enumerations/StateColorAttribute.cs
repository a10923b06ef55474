using System;

namespace Lantedor.Workspace.RestWrappers.Enumerations
{
    /// <summary>
    /// The state number a map's state colours give for this state, and the colour to use when the
    /// map gives none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StateColorAttribute : Attribute
    {
        public StateColorAttribute(int id, string defaultColor = null)
        {
            Id = id;
            DefaultColor = defaultColor;
        }

        public int Id { get; }

        public string DefaultColor { get; }
    }
}
