/*
 * Three trackers read a relation of a REST object once and keep it: as a list of JSON objects, as
 * one field object, or as one struct value taken from a field of the reply. Each can read directly
 * with ExecuteRequestAsync, using the relation path alone. It can also queue a GET on a
 * transaction under the full BaseUri path, and the callback of that GET fills the kept value when
 * the reply comes. The single-object tracker also records changes through the base class and
 * updates its kept value at once.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>A relation read as plain JSON objects.</summary>
    public class RelationJObjectTracker : RelationTrackerBase
    {
        private ObservableCollection<JObject> _members;

        public RelationJObjectTracker(RestObject parent, string relation, string elementId, bool readOnly, bool allowValueUpdate)
            : base(parent, relation, elementId, readOnly, allowValueUpdate)
        {
        }

        public async Task<ObservableCollection<JObject>> GetValueAsync()
        {
            // An empty list is still non-null, so after the first read no further request is sent
            // and every call returns the same collection.
            if (_members == null)
            {
                var response = await m_parent.ExecuteRequestAsync(m_relation, "GET", null).ConfigureAwait(false);
                _members = new ObservableCollection<JObject>(response.GetList());
            }
            return _members;
        }

        public Task PushTransactionAsync(Transaction transaction)
        {
            // The callback replaces the kept list with the reply's, so a later GetValueAsync
            // returns it without a request.
            transaction.AddTransactionOperation(m_parent.BaseUri + "/" + m_relation, "GET", null, response => Task.FromResult(_members = new ObservableCollection<JObject>(response.GetList())));
            return Task.CompletedTask;
        }
    }

    /// <summary>A relation holding one object.</summary>
    public class RelationSimpleFieldObjectTracker<T, U> : RelationTrackerBase where T : FieldObject, new() where U : class, IFieldObject
    {
        private U _value;

        public RelationSimpleFieldObjectTracker(RestObject parent, string relation, bool updateSupported)
            : base(parent, relation, null, !updateSupported, updateSupported)
        {
        }

        public async Task<U> GetValueAsync()
        {
            // A reply without an object parses to null, leaving _value null, so the next call
            // sends the GET again.
            if (_value == null)
            {
                var response = await m_parent.ExecuteRequestAsync(m_relation, "GET", null).ConfigureAwait(false);
                _value = Parse(response);
            }
            return _value;
        }

        private U Parse(IRestResponse response)
        {
            var json = response.Get();
            if (json == null)
                return null;
            // ROParent links the read object back to the object that owns the relation.
            var value = new T { ROParent = m_parent };
            value.LoadFields(json);
            // If T does not implement U, the cast yields null and the value is treated as not
            // read.
            return value as U;
        }

        public Task PushTransactionAsync(Transaction transaction)
        {
            transaction.AddTransactionOperation(m_parent.BaseUri + "/" + m_relation, "GET", null, response => Task.FromResult(_value = Parse(response)));
            return Task.CompletedTask;
        }

        /// <summary>Keeps a change of the object to send, and the object as it will stand.</summary>
        public U AddOperation(string verb, U value)
        {
            // The body is null when the value is null or not a FieldObject.
            AddRelationOperation(m_relation, verb, (value as FieldObject)?.ToJson());
            // DELETE clears the kept value, so the next GetValueAsync sends a GET again.
            _value = verb == "DELETE" ? null : value;
            return _value;
        }
    }

    /// <summary>A relation holding one simple value, read from a field of the reply.</summary>
    public class RelationObjectTracker<T> : RelationTrackerBase where T : struct
    {
        private T? _value;

        public RelationObjectTracker(RestObject parent, string relation, string fieldId)
            : base(parent, relation, fieldId, true, false)
        {
        }

        public async Task<T> GetValueAsync()
        {
            // The nullable keeps "not read yet" apart from a read default value such as 0.
            if (_value == null)
            {
                var response = await m_parent.ExecuteRequestAsync(m_relation, "GET", null).ConfigureAwait(false);
                _value = response.GetFieldFromResponse<T>(m_elementId);
            }
            return _value.Value;
        }

        public Task PushTransactionAsync(Transaction transaction)
        {
            // The callback stores the value and hands it on wrapped in a finished task.
            transaction.AddTransactionOperation(m_parent.BaseUri + "/" + m_relation, "GET", null, response => Task.FromResult((_value = response.GetFieldFromResponse<T>(m_elementId)).Value));
            return Task.CompletedTask;
        }
    }
}
