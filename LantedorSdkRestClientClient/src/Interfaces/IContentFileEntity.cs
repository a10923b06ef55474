/*
 * Presents a content file entity with a path, a user name and password, a read-only schema and an
 * editor flag. It loads its rule attributes and role ids, and adds a plate given as any field
 * object, with an optional token.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The ContentFileEntity entity as its callers see it.</summary>
    public interface IContentFileEntity : IEntity
    {
        string Password { get; set; }
        string Path { get; set; }
        string Schema { get; }
        bool SupportsEditor { get; set; }
        string UserName { get; set; }
        Task<ObservableCollection<IRuleAttribute>> GetAttributesAsync();
        Task<IRestResponse> AddPlateAsync(IFieldObject value, CancellationToken? token = default);
        Task<List<Guid>> GetRolesAsync();
    }
}
