/*
 * Gives camera entities a pin glyph that matches their subtype once the entity behind the map
 * object has been prefetched, and otherwise behaves like the generic entity view.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Resources;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Maps
{
    public class EntityMapObjectView : EntityMapObjectViewBase<IEntityMapObject>
    {
        public EntityMapObjectView(IMapService mapService, IEntityMapObject entityMapObject)
            : base(mapService, entityMapObject)
        {
        }

        /// <summary>
        /// The icon is set before the base handler runs, so whatever the base does after
        /// prefetching already sees the camera glyph.
        /// </summary>
        protected override void OnEntityMapObjectPrefetched()
        {
            UpdateCameraIcon();

            base.OnEntityMapObjectPrefetched();
        }

        private void UpdateCameraIcon()
        {
            // Entities that are not cameras keep the icon they already had.
            if (Entity is CameraEntity cameraEntity)
            {
                switch (cameraEntity.CameraSubType)
                {
                    // Only the exact subtype "PTZCamera" gets the PTZ glyph; any other subtype,
                    // null included, falls through to the plain camera glyph.
                    case "PTZCamera":
                        {
                            Icon = ResourcesProvider.GetBufferedImage("pins/ptz_glyph.png");
                            break;
                        }
                    default:
                        {
                            Icon = ResourcesProvider.GetBufferedImage("pins/camera_glyph.png");
                            break;
                        }
                }
            }
        }
    }
}
