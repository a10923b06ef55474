/*
 * Specializes the GUID relation tracker so each loaded entity is created as type T through the
 * client's CreateEntityFromType<T>. The new instance is then filled from the JSON value using the
 * tracker's client.
 */
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Newtonsoft.Json.Linq;
using Lantedor.Sdk.Rest.Client.Client.Queries;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class RelationGuidTemplateTracker<T> : RelationGuidTracker where T : class, IEntity
    {
        public RelationGuidTemplateTracker(
            ISecurityCenterClient client,
            RestObject parent,
            string relation,
            string itemKey,
            bool readOnly,
            QueryFilter query) : base(client, parent, relation, itemKey, readOnly, query)
        {

        }

        protected override IEntity CreateEntityModel(JObject value)
        {
            var person = SecurityCenterClient.CreateEntityFromType<T>();
            // T's instance must derive from Entity; otherwise the cast gives null and Load fails.
            var entity = person as Entity;
            entity.Load(_client, value);
            return entity;
        }

    }
}
