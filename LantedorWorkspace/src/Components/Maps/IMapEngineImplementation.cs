using System;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A way to draw maps, for the map providers it supports.
    /// </summary>
    public interface IMapEngineImplementation
    {
        bool IsDefaultMapEngine { get; }

        bool IsSupported(Guid providerId);
    }
}
