/*
 * Provides the common event fields (context, coordinate, type and subtype, source entity and
 * timestamp) as properties over named fields. GetSafeField reads a field without letting a failed
 * read throw. ToString keeps the string form from its first call. InitializeAllFields gives every
 * common field an empty default, the same pattern the derived events here follow after calling
 * their base.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using static Lantedor.Sdk.Rest.Client.Client.Model.MapEntity;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    public class EventBase : FieldObject, IEventBase
    {
        [Field("ContextId")]
        public Guid ContextId
        {
            get => GetField<Guid>();
            set => SetField(value);
        }
        [Field("Coordinate")]
        public ICoordinate CoordinateValue
        {
            get => GetFieldObject<Coordinate, ICoordinate>();
            set => SetFieldObject(value);
        }
        [Field("EventSubType")]
        public int EventSubType
        {
            get => GetField<int>();
            set => SetField(value);
        }
        [Field("EventType")]
        public string EventType
        {
            get => GetField();
            set => SetField(value);
        }
        [Field("SourceEntity")]
        public Guid SourceEntity
        {
            get => GetField<Guid>();
            set => SetField(value);
        }
        [Field("SourceEntityDesc")]
        public string SourceEntityDesc
        {
            get => GetField();
            set => SetField(value);
        }
        [Field("SourceEntityType")]
        public string SourceEntityType
        {
            get => GetField();
            set => SetField(value);
        }
        [Field("Timestamp")]
        public DateTime Timestamp
        {
            get => GetField<DateTime>();
            set => SetField(value);
        }

        private string _convertedJObject = null;
        public EventBase()
        {

        }

        /// <summary>
        /// Returns the field as string. If the field does not exist, an empty string is returned.
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public string GetSafeField(string fieldId)
        {
            // The bare catch swallows any exception from base.GetField, so a missing field and
            // every other read failure both give an empty string.
            try
            {
                return base.GetField(fieldId);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the field as the specified type. If the field does not exist, the default value of the type is returned.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public virtual T GetSafeField<T>(string fieldId) where T : new()
        {
            try
            {
                // As in the string overload, any exception from the read, including a failed
                // conversion to T, falls through to the catch.
                return base.GetField<T>(fieldId);
            }
            catch
            {
                // For value types this is their zero value, such as Guid.Empty or 0. For reference
                // types it is null, even with the new() constraint.
                return default(T);
            }
        }
        public override string ToString()
        {
            // The first result is returned on every later call. Nothing in this class clears it,
            // so fields set after that first call do not show in the returned string.
            if (_convertedJObject != null)
                return _convertedJObject;

            _convertedJObject = base.ToString();
            return _convertedJObject;
        }

        public override void InitializeAllFields()
        {
            SetField("ContextId", Guid.Empty);
            // The coordinate is initialized before it is stored so that its own fields also have
            // defaults.
            var coordinate = new Coordinate();
            coordinate.InitializeAllFields();
            SetFieldObject("Coordinate", coordinate);
            SetField("EventSubType", 0);
            SetField("EventType", "");
            SetField("SourceEntity", Guid.Empty);
            SetField("SourceEntityDesc", "");
            SetField("SourceEntityType", "");
            SetField("Timestamp", DateTime.MinValue);
        }
    }
}
