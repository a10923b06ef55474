namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for the Sequence entity.
    /// </summary>
    public interface ISequenceEntity : IEntity
    {
        /// <summary>
        /// Retrieve the Sequence members of this sequence.
        /// </summary>
        /// <returns>A list of Sequence Members.</returns>
        Task<ObservableCollection<ISequenceMember>> GetSequenceMembersAsync();
    }
}
