/*
 * Shows a PatrollerMapObject on the map with a fixed patroller glyph as its icon. Each Invalidated
 * event from the object is passed to the base class's update handling.
 */
using System;
using Lantedor.Resources;
using Lantedor.Sdk;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.AutoVu.Maps
{
    public sealed class PatrollerMapObjectView : EntityMapObjectViewBase<PatrollerMapObject>
    {
        ///////////////////////////////////////////////////////////////////////
        // Constructors
        ///////////////////////////////////////////////////////////////////////

        public PatrollerMapObjectView(IMapService mapService, PatrollerMapObject mapObject)
            : base(mapService, mapObject)
        {
            Icon = ResourcesProvider.GetBufferedImage("pins/patroller_glyph.png");

            // Subscribed for the lifetime of the view, so every Invalidate call on the object
            // reaches this view.
            mapObject.Invalidated += OnMapObjectInvalidated;
        }



        ///////////////////////////////////////////////////////////////////////
        // Methods
        ///////////////////////////////////////////////////////////////////////

        private void OnMapObjectInvalidated(object sender, EventArgs e)
        {
            // Runs OnUpdated from the base class, so invalidating the object is reported as an
            // update of this view.
            OnUpdated();
        }
    }
}
