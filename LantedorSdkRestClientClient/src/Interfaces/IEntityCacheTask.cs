/*
 * Defines a disposable cache of entities. Callers get or add entities by id, choose the fields to
 * load per entity type, and register callbacks that run when a watched field, relation or entity
 * changes or is removed. The change registrations return a Guid, except DetectEntityRemovedAsync.
 * ClearAllDetectionAsync drops the detections for a given id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The EntityCacheTask entity as its callers see it.</summary>
    public interface IEntityCacheTask : IDisposable
    {
        /// <summary>
        /// addToFilter defaults to true and prefetchChildren to false; T must be a class that
        /// implements IEntity.
        /// </summary>
        Task<T> GetEntityAsync<T>(Guid id, bool addToFilter = true, bool prefetchChildren = false) where T : class, IEntity;
        Task<List<T>> GetEntitiesAsync<T>(IEnumerable<Guid> ids, bool addToFilter = true, params string[] fields) where T : class, IEntity;
        bool IsDisposed { get; }
        void Dispose();
        void AddEntityTypeMask(string type, IFieldList fields);
        Task ResetAsync();
        Task<Guid> DetectFieldChangeAsync(System.Linq.Expressions.Expression<Func<string>> expr, Func<IEntity, string, string, Task> toBeCalledOnModify=null);
        Task<Guid> DetectFieldChangeAsync<T>(System.Linq.Expressions.Expression<Func<T>> expr, Func<IEntity, T, T, Task> toBeCalledOnModify=null) where T : new();
        Task<Guid> DetectRelationChangeAsync<KnownType>(System.Linq.Expressions.Expression<Func<KnownType>> expression, Func<IEntity, IEntity, Task<bool>> comparer, Func<IEntity, IEntity, Task> toBeCalledOnModify);
        Task AddEntitiesAsync<T>(IEnumerable<T> entitiesToAdd, bool addToFilter = true) where T : class, IEntity;
        Task DetectEntityRemovedAsync(Guid id, Func<Guid, Task> toBeCalledOnDelete);
        Task<Guid> DetectChangeAsync(Guid id, uint validFlags, Func<IEntity, IEntity, Task<bool>> comparer, Func<IEntity, IEntity, Task> toBeCalledOnModify);
        Task ClearAllDetectionAsync(Guid id);
    }
}
