/*
 * Deserializes JSON incident events into the concrete IncidentEvent subclass named by their Type
 * field. ReadJson buffers the whole object, Create picks and builds the subclass from the Type
 * value, and the caller's serializer then populates that instance from the same buffered JSON.
 * Event types without a case yield null rather than an error. Writing is turned off, so
 * serializing events goes through the serializer's default path.
 */
namespace Lantedor.Mobile.MissionControl.Models.Events
{
    using System;

    using Lantedor.Mobile.MissionControl.Models;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A converter to be able to deserialize all concrete types of incident events.
    /// </summary>
    public class IncidentEventConverter : JsonConverter
    {
        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            // True for the abstract base and every subclass, so a member typed as IncidentEvent is
            // routed through this converter.
            return typeof(IncidentEvent).IsAssignableFrom(objectType);
        }

        /// <inheritdoc />
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The object is loaded whole because Type must be read before the concrete type is
            // known, and a JsonReader only moves forward.
            var jObject = JObject.Load(reader);
            var target = this.Create(jObject);
            if (target != null)
            {
                // A fresh reader over the buffered object lets the caller's serializer settings
                // apply to the already built instance; this is skipped when Create returns null.
                serializer.Populate(jObject.CreateReader(), target);
            }

            return target;
        }

        private IncidentEvent Create(JObject jObject)
        {
            // Requires a Type property convertible to IncidentEventType; for example, a value of
            // CommentAdded selects CommentAddedEvent below.
            var type = jObject["Type"].ToObject<IncidentEventType>();

            switch (type)
            {
                case IncidentEventType.StateChanged:
                    // ToObject builds each subclass through its constructor, matching JSON
                    // property names to constructor parameters.
                    return jObject.ToObject<StateChangedEvent>();

                case IncidentEventType.RecipientsAltered:
                    return jObject.ToObject<RecipientAlteredEvent>();

                case IncidentEventType.Created:
                    return jObject.ToObject<IncidentCreatedEvent>();

                case IncidentEventType.PriorityChanged:
                    return jObject.ToObject<PriorityChangedEvent>();

                case IncidentEventType.LocationChanged:
                    return jObject.ToObject<LocationChangedEvent>();

                case IncidentEventType.IncidentTypeChanged:
                    return jObject.ToObject<TypeChangedEvent>();

                case IncidentEventType.OwnershipChanged:
                    return jObject.ToObject<OwnershipChangedEvent>();

                case IncidentEventType.LocationCleared:
                    return jObject.ToObject<LocationClearedEvent>();

                case IncidentEventType.ProcedureStepAnswered:
                    return jObject.ToObject<ProcedureStepAnsweredEvent>();

                case IncidentEventType.NoteAdded:
                    return jObject.ToObject<NoteAddedEvent>();

                case IncidentEventType.DescriptionChanged:
                    return jObject.ToObject<DescriptionChangedEvent>();

                case IncidentEventType.CommentAdded:
                    return jObject.ToObject<CommentAddedEvent>();

                case IncidentEventType.CommentChanged:
                    return jObject.ToObject<CommentChangedEvent>();

                case IncidentEventType.CommentDeleted:
                    return jObject.ToObject<CommentDeletedEvent>();

                default:
                    // Unmatched event types return null, so callers must expect null events.
                    return null;
            }
        }

        /// <inheritdoc />
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Not reached while CanWrite is false.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public override bool CanWrite => false;
    }
}
