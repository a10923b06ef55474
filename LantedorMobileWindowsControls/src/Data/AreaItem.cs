/*
 * Wraps an area entity that can be favorited and selected; MapId and HasMap read the area's Link,
 * where Guid.Empty means no linked map.
 */
using System;
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(AreaEntity))]
    public class AreaItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => true;

        public override bool IsSelectable => true;

        #endregion

        #region Public Properties

        public AreaEntity Area => Entity as AreaEntity;

        /// <summary>
        /// Returns Guid.Empty when the entity is not an area or has no Link; HasMap is true exactly
        /// when this value is non-empty.
        /// </summary>
        public Guid MapId
        {
            get
            {
                return (Entity as AreaEntity )?.Link ?? Guid.Empty;
            }
        }

        public bool HasMap
        {
            get
            {
                return Entity is AreaEntity areaEntity && areaEntity.Link != Guid.Empty;
            }
        }

        #endregion

        #region Constructor

        public AreaItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
