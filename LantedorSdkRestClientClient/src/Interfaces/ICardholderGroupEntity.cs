/*
 * Presents a cardholder group with its antipassback exemption, whether that exemption is
 * inherited, and an email address. It loads the group's access point rules and members as
 * entities, each through an optional query filter that defaults to null.
 */
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The CardholderGroupEntity entity as its callers see it.</summary>
    public interface ICardholderGroupEntity : IEntity
    {
        bool AntipassbackExemption { get; set; }
        bool AntipassbackExemptionIsInherited { get; set; }
        string EmailAddress { get; set; }
        Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null);
        Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);
    }
}
