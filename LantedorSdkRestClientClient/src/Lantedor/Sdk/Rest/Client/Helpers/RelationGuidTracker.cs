/*
 * Tracks a relation whose members are entities referenced by id, and appends a field query to the
 * relation path used for reads. The constructor fills in default query fields and builds
 * RelationAndFilter. GetValueAsync and PushTransactionAsync then load the members once under a
 * semaphore. After loading, CollectionChanged turns adds into a POST carrying only the id, removes
 * into DELETE relation/id, and a reset into a DELETE on the whole relation. Replace actions
 * produce no operation, and value updates are passed to the base as disabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class RelationGuidTracker : RelationTrackerBase
    {
        #region Protected members

        protected ISecurityCenterClient _client;

        /// <summary>
        /// Used only for GETs; all writes go to the plain m_relation path without the query.
        /// </summary>
        public string RelationAndFilter
        {
            get;
            private set;
        }

        protected ObservableCollection<IEntity> _members = null;
        protected IQueryFilter _query = null;

        #endregion Protected members

        protected SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        public RelationGuidTracker(ISecurityCenterClient client, RestObject parent, string relation, string itemKey, bool readOnly, IQueryFilter query) : base(parent, relation, itemKey, readOnly, false)
        {
            _client = client;
            _query = query;

            // Defaults are added only when the query or its Fields list is null. A supplied
            // non-null list, even an empty one, is kept unchanged.
            if (_query == null || _query.Fields == null)
            {
                if (_query == null)
                {
                    _query = new QueryFilter();
                }
                _query.Fields ??= new List<string>();

                if (client != null)
                {
                    // A null client falls back to a new FieldList's fields.
                    client.DefaultFields.Fields.ForEach(x => _query.Fields.Add(x));
                }
                else
                {
                    new FieldList().Fields.ForEach(x => _query.Fields.Add(x));
                }
            }

            // Chooses the separator for appending the query. Relation "members" becomes "members?"
            // plus the query text, while a relation that already holds a "?" gets "&" instead.
            if (!m_relation.Contains("?"))
            {
                RelationAndFilter = m_relation + "?" + _query.ToString();
            }
            else
            {
                RelationAndFilter = m_relation + "&" + _query.ToString();
            }
        }

        public virtual async Task<ObservableCollection<IEntity>> GetValueAsync()
        {
            try
            {
                await _semaphore.WaitAsync();
                // Unlike the field-object tracker, an empty collection is also created here when
                // the parent cannot execute relations, and the same handler is attached
                // afterwards.
                if (_members == null)
                {
                    List<IEntity> members = new List<IEntity>();

                    if (m_parent.CanExecuteRelations)
                    {
                        IRestResponse response = await m_parent.ExecuteRequestAsync(RelationAndFilter, "GET");
                        var entities = response.GetList();

                        foreach (var entity in entities)
                        {
                            // Goes through the overridable CreateEntityModel, so subclasses decide
                            // the concrete entity type.
                            var newEntity = CreateEntityModel(entity);
                            members.Add(newEntity);
                        }
                    }

                    _members = new ObservableCollection<IEntity>(members);
                    _members.CollectionChanged += Member_CollectionChanged;
                }
            }
            finally
            {
                _semaphore.Release();
            }
            return _members;
        }

        public async Task PushTransactionAsync(Transaction transaction)
        {
            try
            {
                await _semaphore.WaitAsync();
                // Replaces any already loaded members with an empty collection when the parent has
                // no relation access.
                if (!m_parent.CanExecuteRelations)
                {
                    List<Entity> members = new List<Entity>();
                    _members = new ObservableCollection<IEntity>(members);
                    _members.CollectionChanged += Member_CollectionChanged;
                }

                if (_members != null)
                {
                    transaction.AddTransactionOperation(null,
                        null,
                        null,
                        (response) =>
                        {
                            return Task.FromResult(_members);
                        });
                }
                else
                {
                    // Deferred GET that includes the field query; _members is set when the
                    // transaction invokes the callback.
                    var uri = m_parent.BaseUri + "/" + RelationAndFilter;
                    transaction.AddTransactionOperation(uri,
                        "GET",
                        null,
                        (response) =>
                        {
                            ParseResponse(response);
                            return Task.FromResult(_members);
                        });
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        protected virtual IEntity CreateEntityModel(JObject value)
        {
            return _client.CreateEntityModel(value);
        }

        private void ParseResponse(IRestResponse response)
        {
            List<IEntity> members = new List<IEntity>();
            var tmp = response.GetList();

            foreach (JObject x in tmp)
            {
                // This transaction path calls the client's factory directly rather than the
                // overridable CreateEntityModel.
                IEntity newEntity = _client.CreateEntityModel(x);
                members.Add(newEntity);
            }

            _members = new ObservableCollection<IEntity>(members);
            _members.CollectionChanged += Member_CollectionChanged;
        }

        private void Member_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_readOnly)
                throw new Exception("the collection is read only");

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // The POST body holds a single property named by m_elementId whose value is
                    // the added entity's Id.
                    var obj = new JObject();
                    obj.Add(m_elementId, (item as Entity).Id);
                    AddRelationOperation(m_relation, "POST", obj);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removed item is cast to Entity, so removing a non-Entity item throws an
                // InvalidCastException before any DELETE is queued.
                foreach (Entity item in e.OldItems)
                {
                    AddRelationOperation($"{m_relation}/{item.Id}", "DELETE", null);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                AddRelationOperation(m_relation, "DELETE", null);
            }
        }
    }
}
