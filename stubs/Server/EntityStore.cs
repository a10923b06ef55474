// Part of the server stand-in: the entities it serves, loaded from a JSON file, and the
// changes the client asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    public class EntityStore
    {
        private readonly Dictionary<Guid, JsonObject> _entities = new Dictionary<Guid, JsonObject>();
        private readonly Dictionary<string, (Guid User, DateTime ValidUntil)> _tokens = new Dictionary<string, (Guid, DateTime)>();
        private readonly object _lock = new object();

        /// <summary>
        /// Raised after an entity changed, with its id and type.
        /// </summary>
        public event Action<Guid, string> Changed;

        public EntityStore(string file)
        {
            foreach (JsonNode node in JsonNode.Parse(File.ReadAllText(file)).AsArray())
            {
                var entity = node.AsObject();
                _entities[Guid.Parse((string)entity["Id"])] = entity;
            }
        }

        /// <summary>
        /// The user of an authorization header: "Basic" with a matching password, or "Token" with
        /// a token given out and not yet expired; else null.
        /// </summary>
        public JsonObject Authenticate(string header)
        {
            if (header != null && header.StartsWith("Token ", StringComparison.OrdinalIgnoreCase))
            {
                lock (_lock)
                {
                    return _tokens.TryGetValue(header.Substring(6).Trim(), out var token) && token.ValidUntil > DateTime.UtcNow
                        ? _entities[token.User] : null;
                }
            }
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = pair.IndexOf(':');
            if (colon < 0)
            {
                return null;
            }
            string name = pair.Substring(0, colon);
            string password = pair.Substring(colon + 1);
            lock (_lock)
            {
                return _entities.Values.FirstOrDefault(x => (string)x["EntityType"] == "Users"
                    && string.Equals((string)x["Name"], name, StringComparison.OrdinalIgnoreCase)
                    && (string)x["Password"] == password);
            }
        }

        /// <summary>
        /// Gives the user a token valid for the given minutes.
        /// </summary>
        public (string Token, DateTime ValidUntil) IssueToken(JsonObject user, double minutes)
        {
            string token = Guid.NewGuid().ToString("N");
            DateTime validUntil = DateTime.UtcNow.AddMinutes(minutes);
            lock (_lock)
            {
                _tokens[token] = (Guid.Parse((string)user["Id"]), validUntil);
            }
            return (token, validUntil);
        }

        /// <summary>
        /// A copy of the entity with its id, its type and the given fields (all when none are
        /// named), never the password; null when there is no such entity.
        /// </summary>
        public JsonObject Get(Guid id, ICollection<string> fields = null)
        {
            lock (_lock)
            {
                return _entities.TryGetValue(id, out var entity) ? View(entity, fields) : null;
            }
        }

        /// <summary>
        /// The entities that pass the filter, as copies with the given fields.
        /// </summary>
        public JsonArray Query(Func<JsonObject, bool> filter, ICollection<string> fields = null)
        {
            lock (_lock)
            {
                return new JsonArray(_entities.Values.Where(filter).Select(x => (JsonNode)View(x, fields)).ToArray());
            }
        }

        /// <summary>
        /// Adds an entity, unless one with its id is held already.
        /// </summary>
        public void Add(JsonObject entity)
        {
            lock (_lock)
            {
                _entities.TryAdd(Guid.Parse((string)entity["Id"]), entity);
            }
        }

        /// <summary>
        /// Sets fields of an entity and tells the event stream; false when there is no such entity.
        /// </summary>
        public bool Change(Guid id, JsonObject values)
        {
            string type;
            lock (_lock)
            {
                if (!_entities.TryGetValue(id, out var entity))
                {
                    return false;
                }
                foreach (var pair in values)
                {
                    entity[pair.Key] = pair.Value?.DeepClone();
                }
                type = (string)entity["EntityType"];
            }
            Changed?.Invoke(id, type);
            return true;
        }

        private static JsonObject View(JsonObject entity, ICollection<string> fields)
        {
            var view = new JsonObject();
            foreach (var pair in entity)
            {
                if (pair.Key == "Password")
                {
                    continue;
                }
                if (fields == null || fields.Count == 0 || fields.Contains("*") || pair.Key == "Id" || pair.Key == "EntityType"
                    || fields.Any(x => string.Equals(x, pair.Key, StringComparison.OrdinalIgnoreCase)))
                {
                    view[pair.Key] = pair.Value?.DeepClone();
                }
            }
            return view;
        }
    }
}
