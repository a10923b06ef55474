using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Base class for all objects that support REST requests
    /// </summary>
    public class RestObject : FieldObject, IRestObject
    {       
        /// <summary>
        /// Dictionary of relations typed at runtime
        /// </summary>
        Dictionary<string, RelationTrackerBase> Relations { get; set; }
        
        /// <summary>
        /// Setting the dirty flags on the object
        /// </summary>
        public override bool IsDirty
        {
            get { return base.IsDirty; }
            set
            {
                // Setting the flag to false means the pending changes were committed or discarded,
                // so any relation still holding pending operations is stale and is dropped rather
                // than trusted.
                base.IsDirty=value;
                if (!value)
                {
                    var relationsToRemove = new List<string>();
                    lock(Relations)
                    {
                        foreach (var item in Relations)
                        {
                            if (item.Value.PendingOperations.Count > 0)
                            {
                                relationsToRemove.Add(item.Key);
                                // Other holders of this tracker can still reach it after removal,
                                // so it is flagged invalid before being dropped.
                                item.Value.IsValid=false;
                            }
                        }
                        // Keys are collected first and removed afterwards because removing from a
                        // Dictionary while enumerating it throws.
                        foreach (var item in relationsToRemove)
                        {
                            Relations.Remove(item);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Defines whether relations can be executed
        /// </summary>
        public virtual bool CanExecuteRelations
        {
            get { return true; }
        }

        /// <summary>
        /// Defines if GET request is allowed
        /// </summary>
        public virtual bool CanGet
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the current active transaction
        /// </summary>
        public Transaction TransactionContext
        {
            get { return Transaction.CurrentTransaction; }
        }

        /// <summary>
        /// Default G-REST object constructor
        /// </summary>
        /// <param name="baseUri"></param>
        public RestObject(string baseUri) : base()
        {
            // Relations must exist before any other member runs, since every relation method locks
            // on this dictionary.
            Relations=new Dictionary<string, RelationTrackerBase>();
            BaseUri=baseUri;
        }

        /// <summary>
        /// Clear all relation
        /// </summary>
        public void ClearRelations()
        {
            lock(Relations)
            {
                Relations.Clear();
            }         
        }

 

        /// <summary>
        /// Get a specific relation from the dictionary
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="relationId"></param>
        /// <param name="tracker"></param>
        /// <returns></returns>
        public T GetRelation<T>(string relationId, Func<T> tracker) where T: RelationTrackerBase
        {
            // The lookup and the add share one lock, so two callers asking for the same id get the
            // same tracker and never hit a duplicate-key exception.
            lock(Relations)
            {
                //Check if relation is not already cached
                if (Relations.ContainsKey(relationId))
                {
                    // The cast throws if the same id was first cached with a different tracker
                    // type.
                    return (T)Relations[relationId];
                }
                
                // The factory runs only on a cache miss, so building a tracker costs nothing when
                // one is already cached.
                T newRelation = tracker();

                Relations.Add(relationId, newRelation);

                return newRelation;
            }
        }

        /// <summary>
        /// Gets a list of objects for a relation
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="relationId">Relation String ID</param>
        /// <param name="elementId">Element Item ID</param>
        /// <param name="readOnly">The list of Fieldsobjects is ReadOnly</param>
        /// <param name="allowValueUpdate">Allows updates on the list of fieldobjects</param>
        /// <returns></returns>
        public async Task<ObservableCollection<U>> GetFieldObjectRelationAsync<T, U>(string relationId, string elementId, bool readOnly = false, bool allowValueUpdate = false)
            where T : FieldObject, new()
            where U : class, IFieldObject
        {
                        
            var tracker = GetRelation(relationId, () =>
            {
                //Create a new tracker 
                return new RelationFieldObjectTracker<T, U>(this, relationId, elementId, readOnly, allowValueUpdate);
            });

            // With no ambient transaction the value is fetched now; otherwise the read is queued
            // and the caller receives null.
            if (TransactionContext == null)
            {
                return await tracker.GetValueAsync().ConfigureAwait(false);
            }
            else
            {
                await tracker.PushTransactionAsync(TransactionContext).ConfigureAwait(false);
                //Return null since value will be set by the transaction Update/Commit/Async
                return null;
            }                      
        }

        public async Task<ObservableCollection<JObject>> GetJObjectRelationAsync(string relationId, string elementId, bool readOnly, bool allowValueUpdate)
        {
            var tracker = GetRelation(relationId, () =>
            {
                //Create a new tracker 
                return new RelationJObjectTracker(this, relationId, elementId, readOnly, allowValueUpdate);
            });

            if (TransactionContext == null)
            {
                return await tracker.GetValueAsync().ConfigureAwait(false);
            }
            else
            {
                await tracker.PushTransactionAsync(TransactionContext).ConfigureAwait(false);
                //Return null since value will be set by the transaction Update/Commit/Async
                return null;
            }
        }
        
        /// <summary>
        /// Gets an entity relation from SecurityCenter
        /// </summary>
        /// <param name="relationId"></param>
        /// <param name="itemKey"></param>
        /// <param name="readOnly"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public virtual async Task<ObservableCollection<IEntity>> GetGuidRelationAsync(string relationId, string itemKey = "Id", bool readOnly = false, IQueryFilter query = null)
        {          
            // A tracker is always built here because the cache key comes from its
            // RelationAndFilter, which combines the relation with the query; the same relation
            // with another filter is cached on its own.
            var tracker = new RelationGuidTracker(Client, this, relationId, itemKey, readOnly, query);
            

            //Try to get a relation from cached relations
            tracker = GetRelation(tracker.RelationAndFilter, () =>
            {
                return tracker;
            });
            if (TransactionContext == null)
            {
                return await tracker.GetValueAsync().ConfigureAwait(false);
            }
            else
            {
                //Got a transaction
                await tracker.PushTransactionAsync(TransactionContext).ConfigureAwait(false);
                return null;
            }           
        }
        
        /// <summary>
        /// Gets an entity template relation from SecurityCenter
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="relationId"></param>
        /// <param name="itemKey"></param>
        /// <param name="readOnly"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public async Task<ObservableCollection<IEntity>> GetGuidTemplateRelationAsync<T>(string relationId, string itemKey, bool readOnly, QueryFilter query) where T:class, IEntity
        {
            var tracker = new RelationGuidTemplateTracker<T>(Client, this, relationId, itemKey, readOnly, query);

            //Try to get a relation from cached relations
            tracker = GetRelation(tracker.RelationAndFilter, () =>
              {
                  //Relation not found
                  return tracker;
              });
            if (TransactionContext == null)
            {
                return await tracker.GetValueAsync().ConfigureAwait(false);
            }
            else
            {
                //Got a transaction
                await tracker.PushTransactionAsync(TransactionContext).ConfigureAwait(false);
                return null;
            }
        }

        /// <summary>
        /// Reset a cached relation
        /// </summary>
        /// <param name="relationId"></param>
        public void ResetRelation(string relationId)
        {
            lock(Relations)
            {
                Relations.Remove(relationId);
            }
        }


        /// <summary>
        /// Executes a request within the context of a transaction
        /// </summary>
        /// <param name="relationId"></param>
        /// <param name="verb"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public async Task<IRestResponse> UpdateDataRelationAsync(string relationId, string verb, JObject body)
        {
            var response = await ExecuteRequestTransactionAsync(relationId, verb, body).ConfigureAwait(false);
            // The cached relation is discarded only after a 200 or 201, so the next read
            // refetches; after any other status the cache is kept.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                //Reset relation to force refresh next time
                ResetRelation(relationId);
            }
            return response;
        }

        /// <summary>
        /// Updates the value of a relation fieldobject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="relationId">Relation name</param>
        /// <param name="verb">The REST verb ["POST","PUT","PATCH"]</param>
        /// <param name="updateSupported">Defines if updates are supported</param>
        /// <param name="value">The value to update</param>
        /// <returns></returns>
        public Task<U> UpdateDataRelation2Async<T, U>(string relationId, string verb, bool updateSupported = false, U value = null)
            where T : FieldObject, new()
            where U : class, IFieldObject
        {
            var relation = GetRelation(relationId, () => new RelationSimpleFieldObjectTracker<T, U>(this, relationId, updateSupported));
            // The operation is only recorded on the tracker here; no request is sent, so the
            // returned task is already complete.
            return Task.FromResult(relation.AddOperation(verb, value));           
        }

        /// <summary>
        /// Gets a value relation
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="relationId">The relation is</param>
        /// <param name="updateSupported">Defines if updates are supported</param>
        /// <returns></returns>
        public async Task<U> GetDataRelationAsync<T,U>(string relationId, bool updateSupported=false)
            where T : FieldObject, new() 
            where U : class, IFieldObject
        {

            var relation = GetRelation(relationId, () => new RelationSimpleFieldObjectTracker<T, U>(this, relationId, updateSupported));

            if (TransactionContext == null)
            {
                return await relation.GetValueAsync().ConfigureAwait(false);
            }
            else
            {
                //Push the transaction
                await relation.PushTransactionAsync(TransactionContext).ConfigureAwait(false);
                return null;
            }            
        }


        /// <summary>
        /// Return a simple property
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="relationId"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public async Task<T> GetDataRelationAsync<T>(string relationId, string fieldId) where T : struct
        {

            var relation = GetRelation(relationId, () => new RelationObjectTracker<T>(this, relationId, fieldId));

            if (TransactionContext == null)
            {
                return await relation.GetValueAsync().ConfigureAwait(false);
            }
            else
            {
                //Push the transaction
                await relation.PushTransactionAsync(TransactionContext).ConfigureAwait(false);
                // Inside a transaction a value type cannot be null, so default(T) (for example 0
                // or false) comes back and must not be taken as a real value.
                return default(T);
            }
        }

        public virtual Task<IRestResponse> ExecuteRequestAsync(string uri, string verb, string body = null, CancellationToken? token = null)
        {
            // The relative uri is joined with a single slash, so a BaseUri of "v2" and a uri of
            // "x" give "v2/x"; a leading slash on uri would make a double slash.
            uri = BaseUri + "/" + uri;
            return Client.Rest.ExecuteRequestAsync(uri, verb, body, token);
        }

        
        /// <summary>
        /// Execute a REST request relative to the BaseUri of the object
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="verb"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public virtual async Task<T> ExecuteRequestTransactionAsync<T>(string uri, string verb, JContainer body, Func<IRestResponse, Task<T>> responseHandler,CancellationToken? token=null)
        {
            //Build the new URI
            if (TransactionContext == null)
            {                
                var response = await ExecuteRequestAsync(uri, verb, body?.ToString(), token).ConfigureAwait(false);
                // This await has no ConfigureAwait(false), so the handler's continuation may
                // resume on the caller's context.
                return await responseHandler(response);
            }
            else
            {
                // Inside a transaction the full URI is stored now and the handler runs later, when
                // the transaction is sent; the caller gets default(T) at once.
                TransactionContext.AddTransactionOperation(BaseUri + "/" + uri, verb, body, responseHandler);
                return default(T);
            }
        }

        /// <summary>
        /// Execute a REST request relative to the BaseUri of the object
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="verb"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public virtual async Task<IRestResponse> ExecuteRequestTransactionAsync(string operation, string verb, JObject body = null)
        {
            //Build the new URI
            if (TransactionContext == null)
            {
                Func<IRestResponse, Task<IRestResponse>> responseHandler = (response) => { return Task.FromResult(response); };
                var response = await ExecuteRequestAsync(operation, verb, body?.ToString()).ConfigureAwait(false);
                return await responseHandler(response);
            }
            else
            {
                TransactionContext.AddTransactionOperation(BaseUri + "/" + operation, verb, body, (response) =>
                {
                    return Task.FromResult(response);
                });

                // The empty response only stands in for the queued call; UpdateDataRelationAsync
                // checks its status, so the relation is reset only if that status reads as OK or
                // Created.
                return new RestResponse();
            }
        }

        

        /// <summary>
        /// Load an objects from SecurityCenter
        /// </summary>
        /// <param name="rest"></param>
        /// <param name="config"></param>
        public void Load(ISecurityCenterClient rest, JObject config)
        {
            // Client is set before the fields load, so anything that runs during loading already
            // sees the client.
            Client = rest;
            LoadFields(config);
        }
        
        /// <summary>
        /// Add pending operation to all relations
        /// </summary>
        /// <param name="transaction"></param>
        public void AddPendingOperation(IRestTransaction transaction)
        {
            lock(Relations)
            {
                foreach (var item in Relations.Values)
                {
                    item.AddPendingOperation(transaction);
                }
            }
           
        }

        /// <summary>
        /// The base URI of the assocaited resource in SecurityCenter        
        /// </summary>
        public string BaseUri
        {
            get;
            protected set;
        }

        /// <summary>
        /// The Security Center REST Client        
        /// </summary>
        protected ISecurityCenterClient Client
        {
            get;
            private set;
        }

        /// <summary>
        /// Reloads relations and properties from an existing object
        /// </summary>
        /// <param name="source"></param>
        protected void LoadFrom(IRestObject source)
        {
            // The as-cast gives null for an IRestObject that is not a RestObject, and the next
            // line then throws a NullReferenceException.
            var sourceRestObject = (source as RestObject);

            Client=sourceRestObject.Client;
            lock(Relations)
            {
                // Trackers are shared by reference with the source, not copied, so later changes
                // through either object affect both.
                Relations.Clear();
                foreach (var item in sourceRestObject.Relations)
                {
                    //Copy relations from original object
                    Relations.Add(item.Key, item.Value);                    
                }
            }
            
            //Copy properties
            base.LoadFrom(sourceRestObject);
        }

    }
}
