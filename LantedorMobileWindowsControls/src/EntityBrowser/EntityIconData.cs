using System.Collections.Generic;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    /// <summary>
    /// An entity shown as an icon, as in the favourites.
    /// </summary>
    public class EntityIconData
    {
    }

    /// <summary>
    /// A group of entity icons.
    /// </summary>
    public class EntityIconGroup
    {
        public IList<EntityIconData> Items { get; set; } = new List<EntityIconData>();
    }
}
