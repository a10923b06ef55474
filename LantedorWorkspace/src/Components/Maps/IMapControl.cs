using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The map on screen, as the map service drives it.
    /// </summary>
    public interface IMapControl
    {
        Guid MapId { get; }

        IList<IMapObject> MapObjects { get; }

        IBounds ViewArea { get; set; }

        void MoveToRegion(IBounds viewArea, bool animated);

        void AddDirections(Directions directions);

        void SetSearchPin(SearchPinInfo pin);

        void ClearSearchPin();
    }

    /// <summary>
    /// Is told which map is on screen.
    /// </summary>
    public interface IMapControlOwner
    {
        void SetMapControl(IMapControl mapControl);
    }
}
