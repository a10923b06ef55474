/*
 * Lazily loads a parent object's related field objects and turns later edits to that collection
 * into queued REST operations. GetValueAsync loads the members once, as an empty collection when
 * the parent cannot execute relations or from a GET parsed by ParseResponse. PushTransactionAsync
 * enlists the same load in a transaction instead. Once the collection exists, its
 * CollectionChanged handler maps adds, removes, resets and replacements to POST, DELETE and PUT
 * operations, and each member's PropertyChanged handler queues or refreshes a PUT for that member.
 * One semaphore keeps both loading paths from running at once, since each assigns m_members.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class RelationFieldObjectTracker<T, U> : RelationTrackerBase where T : FieldObject, new()
        where U : class, IFieldObject
    {
        #region Protected member

        /// <summary>
        /// Stays null until a load runs, and null is what tells GetValueAsync and
        /// PushTransactionAsync that no load has happened yet.
        /// </summary>
        protected ObservableCollection<U> m_members = null;

        #endregion Protected member

        #region Private members

        /// <summary>
        /// Initial count of one, so only one caller at a time can check or assign m_members.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        #endregion Private members

        #region Constructor

        public RelationFieldObjectTracker(RestObject parent, string relation, string elementId, bool readOnly, bool allowValueUpdate) : base(parent, relation, elementId, readOnly, allowValueUpdate)
        {
        }

        #endregion Constructor

        public async Task<ObservableCollection<U>> GetValueAsync()
        {
            try
            {
                await _semaphore.WaitAsync();
                if (m_members == null)
                {
                    // With no relation access, no request is made, but the empty collection still
                    // gets the change handler so later adds are recorded as operations.
                    if (!m_parent.CanExecuteRelations)
                    {
                        List<U> members = new List<U>();

                        m_members = new ObservableCollection<U>(members);
                        m_members.CollectionChanged += Member_CollectionChanged;
                    }
                    else
                    {
                        // ParseResponse assigns m_members, so the check above skips this request
                        // on later calls.
                        IRestResponse response = await m_parent.ExecuteRequestAsync(m_relation, "GET");
                        ParseResponse(response);
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }
            // Every caller after the first load receives the same cached collection instance.
            return m_members;
        }

        public async Task PushTransactionAsync(Transaction transaction)
        {
            try
            {
                await _semaphore.WaitAsync();
                // This runs whether or not members were already loaded, so any loaded collection
                // is replaced by a fresh empty one when the parent cannot execute relations.
                if (!m_parent.CanExecuteRelations)
                {
                    List<U> members = new List<U>();
                    m_members = new ObservableCollection<U>(members);
                    m_members.CollectionChanged += Member_CollectionChanged;
                }

                if (m_members != null)
                {
                    // Already loaded: the operation carries no URI, verb or body, and its callback
                    // just hands back the cached collection.
                    transaction.AddTransactionOperation(null,
                        null,
                        null,
                        (response) =>
                        {
                            return Task.FromResult(m_members);
                        });
                }
                else
                {
                    // Not loaded: the GET is deferred to the transaction, and m_members is
                    // assigned only when the callback runs, after the semaphore has been released.
                    var uri = m_parent.BaseUri + "/" + m_relation;
                    transaction.AddTransactionOperation(uri,
                        "GET",
                        null,
                        (response) =>
                        {
                            ParseResponse(response);
                            return Task.FromResult(m_members);
                        });
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Builds a T for each list item, links it to the parent, loads its fields and subscribes
        /// to its property changes. The collection handler is attached only after the collection is
        /// built from the list, so the initial members raise no POSTs.
        /// </summary>
        private void ParseResponse(IRestResponse response)
        {
            List<U> members = new List<U>();
            var tmp = response.GetList();

            foreach (var x in tmp)
            {
                T newEntity = new T();
                newEntity.ROParent = m_parent;
                newEntity.LoadFields(x);
                members.Add(newEntity as U);

                newEntity.PropertyChanged += FieldObjectPropertyChanged;
            }

            m_members = new ObservableCollection<U>(members);
            m_members.CollectionChanged += Member_CollectionChanged;
        }

        protected virtual void Member_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change at all throws when the tracker is read-only, including a Clear.
            if (m_readOnly)
                throw new Exception("the collection is read only");

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // Each added item is posted as its full JSON and then watched, so later
                    // property edits become PUTs.
                    var obj = (item as FieldObject).ToJson();
                    AddRelationOperation(m_relation, "POST", obj);

                    (item as FieldObject).PropertyChanged += FieldObjectPropertyChanged;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    FieldObject arg = (FieldObject)item;
                    // The item's key is read from its field named by m_elementId. For example, a
                    // key value of 42 on relation "members" gives a DELETE of "members/42".
                    string str = arg.GetField(m_elementId).ToString();
                    AddRelationOperation(m_relation + "/" + str, "DELETE", null);
                    (item as FieldObject).PropertyChanged -= FieldObjectPropertyChanged;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset, such as a Clear, carries no old items, so one DELETE is sent against
                // the whole relation.
                AddRelationOperation(m_relation, "DELETE", null);
            }

            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Replacing an element is allowed only when value updates were enabled at
                // construction; otherwise the event throws.
                if (!m_allowValueUpdate)
                    throw new Exception("Cannot modify value");
                foreach (var item in e.NewItems)
                {
                    var obj = (item as FieldObject).ToJson();
                    var value = obj.SelectStringToken(m_elementId);
                    AddRelationOperation(m_relation + "/" + value, "PUT", obj);

                    (item as FieldObject).PropertyChanged += FieldObjectPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Coalesces edits to the same member. If a PUT whose URI ends with relation/key is already
        /// pending, only its body is swapped for the latest JSON, so several property changes yield
        /// one PUT.
        /// </summary>
        public void FieldObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FieldObject fieldObject = (FieldObject)sender;
            var obj = fieldObject.ToJson();
            var key = obj.SelectStringToken(m_elementId);

            var uri = m_relation + "/" + key;

            var existingPut = PendingOperations.FirstOrDefault(x => x.Verb == "PUT" && x.Uri.EndsWith(uri));
            if (existingPut != null)
            {
                existingPut.Body = obj;
            }
            else
            {
                AddRelationOperation(uri, "PUT", obj);
            }
        }
    }
}
