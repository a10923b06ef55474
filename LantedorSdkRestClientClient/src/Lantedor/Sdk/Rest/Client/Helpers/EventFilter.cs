using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// The events a client asks the server's stream for: by event type, by source entity, by entity type.
    /// </summary>
    public class EventFilter
    {
        public List<string> EventTypes { get; set; } = new List<string>();

        public List<Guid> Entities { get; set; } = new List<Guid>();

        public List<string> EntityTypes { get; set; } = new List<string>();

        public List<int> CustomEventTypeIds { get; set; } = new List<int>();

        /// <summary>Adds what another filter asks for.</summary>
        public void Add(EventFilter other)
        {
            EventTypes = EventTypes.Union(other.EventTypes).ToList();
            Entities = Entities.Union(other.Entities).ToList();
            EntityTypes = EntityTypes.Union(other.EntityTypes).ToList();
            CustomEventTypeIds = CustomEventTypeIds.Union(other.CustomEventTypeIds).ToList();
        }

        public JObject ToJson()
        {
            return JObject.FromObject(this);
        }
    }
}
