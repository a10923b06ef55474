/*
 * Contract for turning SDK entities into IEntityItem objects asynchronously, either one from an
 * IEntity or a list from Entity models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Builders
{
    public interface IEntityItemBuilder
    {
        Task<IEntityItem> CreateEntityItem(IEntity entityItems);
        Task<IList<IEntityItem>> CreateEntityItems(IEnumerable<Entity> entityItems);
    }
}
