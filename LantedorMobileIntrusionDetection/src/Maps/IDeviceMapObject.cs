/*
 * Device map object that is also an entity, source and provided map object, and adds the device's
 * output behaviors.
 */
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Workspace.Components.Maps;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Maps
{
    public interface IDeviceMapObject : IEntityMapObject, ISourceMapObject, IProvidedMapObject
    {
        IEnumerable<OutputBehavior> Behaviors { get; }
    }
}
