using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// A relation of a REST object (the path under the object's own path) read once and kept; changes made to it wait
    /// as operations until a transaction sends them.
    /// </summary>
    public abstract class RelationTrackerBase
    {
        protected RestObject m_parent;
        protected string m_relation;
        protected string m_elementId;
        protected bool m_readOnly;
        protected bool m_allowValueUpdate;

        protected RelationTrackerBase(RestObject parent, string relation, string elementId, bool readOnly, bool allowValueUpdate)
        {
            m_parent = parent;
            m_relation = relation;
            m_elementId = elementId;
            m_readOnly = readOnly;
            m_allowValueUpdate = allowValueUpdate;
        }

        /// <summary>False once the kept value no longer stands for the server's.</summary>
        public bool IsValid { get; set; } = true;

        /// <summary>The changes not yet sent.</summary>
        public List<RestRelationOperation> PendingOperations { get; } = new List<RestRelationOperation>();

        protected void AddRelationOperation(string uri, string verb, JObject body)
        {
            lock (PendingOperations)
                PendingOperations.Add(new RestRelationOperation { RestObject = m_parent, Uri = uri, Verb = verb, Body = body });
        }

        /// <summary>Moves the changes not yet sent into the transaction.</summary>
        public void AddPendingOperation(IRestTransaction transaction)
        {
            lock (PendingOperations)
            {
                foreach (var operation in PendingOperations)
                    transaction.AddTransactionOperation(operation.Uri, operation.Verb, operation.Body);
                PendingOperations.Clear();
            }
        }
    }
}
