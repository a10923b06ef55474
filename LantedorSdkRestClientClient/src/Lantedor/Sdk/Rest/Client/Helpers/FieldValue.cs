using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Represents a field value with its raw JToken value and its converted object representation. Used internally by <see cref="FieldObject"/>.
    /// </summary>
    public class FieldValue
    {
        /// <summary>
        /// At most one of _token and _object holds the live value; every getter moves it from the
        /// token to the object and clears the token.
        /// </summary>
        private JToken _token;
        /// <summary>
        /// Null here means "not yet extracted", so a field whose converted value is null is
        /// converted again on every call.
        /// </summary>
        private object _object;

        /// <summary>
        /// Is the field value object dirty.
        /// </summary>
        public bool Dirty { get; set; }

        /// <summary>
        /// The field value id.
        /// </summary>
        public string FieldId { get; private set; }

        /// <summary>
        /// A boolean indicating if the value has already been extracted from the raw token.
        /// </summary>
        public bool IsExtracted => _object != null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fieldId">The field value id.</param>
        /// <param name="token">The raw field value token.</param>
        public FieldValue(string fieldId, JToken token)
        {
            // A freshly loaded value is not dirty; only the setters mark it.
            FieldId = fieldId;
            _token = token;
            _object = null;
        }

        /// <summary>
        /// Update field with the given raw JToken object.
        /// </summary>
        /// <param name="token">The new raw token value.</param>
        public void Set(JToken token)
        {
            // Clearing the cached object forces the next getter to convert this new token.
            _token = token;
            _object = null;
            Dirty = true;
        }

        /// <summary>
        /// Update field with the given object, converts to JToken only when sending back to server.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void SetValue(object value)
        {
            // The token is cleared so ToToken rebuilds it from the object instead of returning the
            // stale server value.
            _token = null;
            _object = value;
            Dirty = true;
        }

        /// <summary>
        /// Get the field value as a string.
        /// </summary>
        /// <returns>The field value as a string.</returns>
        public string Get()
        {
            // Once extracted, non-string values are returned through ToString rather than
            // converted back from JSON.
            if(_object != null)
            {
                return (_object is string) ? (string)_object : _object.ToString();
            }

            // After this the string replaces the token, so a later typed Get<T> casts the string
            // and fails for any T other than string.
            _object = _token?.ToString();
            _token = null;

            return (string)_object;
        }

        /// <summary>
        /// Get the field value as the provided type.
        /// </summary>
        /// <typeparam name="T">The type to convert the value to.</typeparam>
        /// <returns>The field value converted to T.</returns>
        public T Get<T>()
        {
            // The first typed read fixes the stored type; later calls with a different T cast the
            // cached object and can throw InvalidCastException.
            if(_object == null)
            {
                if(_token != null)
                {
                    _object = _token.ToObject<T>();
                }
                // A null token stays null, so a reference T comes back as null and a value T
                // throws on the unboxing cast.
                _token = null;
            }

            return (T)_object;
        }

        /// <summary>
        /// Gets the value as an object.
        /// </summary>
        /// <typeparam name="TImpl">The <see cref="FieldObject"/> implementation type.</typeparam>
        /// <typeparam name="T">The object type to return as, the <see cref="FieldObject"/> has to implement this.</typeparam>
        /// <returns>The field value converted to T.</returns>
        public T GetFieldObject<TImpl, T>() where TImpl : FieldObject, new() where T : class, IFieldObject
        {
            if(_object == null)
            {
                TImpl fieldObject = new TImpl();
                // Assumes a token is present; a field that was never set or already extracted as
                // another shape throws here.
                fieldObject.LoadFields(_token.ToObject<JObject>());
                _object = fieldObject;
                _token = null;
            }

            return (T)_object;
        }

        /// <summary>
        /// Gets the value as a list of simple objects.
        /// </summary>
        /// <typeparam name="T">The type of the primitives in the list.</typeparam>
        /// <param name="parent">The parent of the list.</param>
        /// <param name="fieldId">The id of the field.</param>
        /// <returns>The raw field value as a list of simple objects.</returns>
        public IList<T> GetFieldArray<T>(FieldObject parent, string fieldId)
        {
            if(_object == null)
            {
                // The collection is bound to the parent and field id so edits to it can be traced
                // back to this field.
                FieldObject.FieldCollection<T, T> fieldCollection = new FieldObject.FieldCollection<T, T>(parent, fieldId);
                JToken[] tokens = _token.ToArray();
                foreach(JToken token in tokens)
                {
                    T value = token.ToObject<T>();
                    fieldCollection.Add(value);
                }

                // Called after the initial fill so the loaded items count as the baseline and not
                // as user changes.
                fieldCollection.DetectChanges();

                _object = fieldCollection;
                _token = null;
            }

            return (IList<T>)_object;
        }

        /// <summary>
        /// Gets the value as a dictionary of strings to simple objects.
        /// </summary>
        /// <typeparam name="T">The type of the objects to convert to.</typeparam>
        /// <param name="parent">The parent of the dictionary.</param>
        /// <param name="fieldId">The id of the field.</param>
        /// <returns>The raw field value as a dictionnary of strings to simple objects.</returns>
        public IDictionary<TKey, TValue> GetFieldDictionary<TKey, TValue>(FieldObject parent, string fieldId)
        {
            if(_object == null)
            {
                FieldObject.FieldDictionary<TKey, TValue> fieldDictionary = new FieldObject.FieldDictionary<TKey, TValue>(parent, fieldId);
                // The token is deserialized into a plain dictionary first, then copied into the
                // tracking dictionary.
                Dictionary<TKey, TValue> copyOfDictionary = _token.ToObject<Dictionary<TKey, TValue>>();
                foreach(KeyValuePair<TKey, TValue> pair in copyOfDictionary)
                {
                    fieldDictionary.Add(pair.Key, pair.Value);
                }

                // Same as for lists: the freshly loaded entries are the baseline for change
                // detection.
                fieldDictionary.DetectChanges();

                _object = fieldDictionary;
                _token = null;
            }

            return (IDictionary<TKey, TValue>)_object;
        }

        /// <summary>
        /// Gets the value as a list of FieldObject.
        /// </summary>
        /// <typeparam name="TImpl">The type of FieldObject in the list.</typeparam>
        /// <typeparam name="T">The IFieldObject type of the FieldObjects in the list.</typeparam>
        /// <param name="parent">The parent of the list.</param>
        /// <param name="fieldId">The id of the field.</param>
        /// <returns>The raw field value as a list of FieldObjects.</returns>
        public IList<T> GetFieldObjectArray<TImpl, T>(FieldObject parent, string fieldId) where TImpl : FieldObject, new() where T : class, IFieldObject
        {
            if(_object == null)
            {
                FieldObject.FieldCollection<TImpl, T> fieldObjectCollection = new FieldObject.FieldCollection<TImpl, T>(parent, fieldId);
                JToken[] tokens = _token.ToArray();
                foreach(JToken token in tokens)
                {
                    TImpl fieldObject = new TImpl();
                    fieldObject.LoadFields(token.ToObject<JObject>());
                    fieldObjectCollection.Add(fieldObject as T);
                }

                fieldObjectCollection.DetectChanges();

                _object = fieldObjectCollection;
                _token = null;
            }

            return (IList<T>)_object;
        }

        /// <summary>
        /// Gets the value as a dictionary of strings to FieldObject.
        /// </summary>
        /// <typeparam name="TValueImpl">The FieldObject type of the values.</typeparam>
        /// <typeparam name="TValue">The IFieldObject type of the values in the dictionary.</typeparam>
        /// <param name="parent">The parent of the dictionary.</param>
        /// <param name="fieldId">The id of the field.</param>
        /// <returns>The raw field value as a dictionnary of strings to FieldObjects.</returns>
        public IDictionary<TKey, TValue> GetFieldObjectDictionary<TKey, TValueImpl, TValue>(FieldObject parent, string fieldId) where TValueImpl : FieldObject, TValue, new() where TValue : class, IFieldObject
        {
            if(_object == null)
            {
                FieldObject.FieldDictionary<TKey, TValue> FieldObjectDictionary = new FieldObject.FieldDictionary<TKey, TValue>(parent, fieldId);
                Dictionary<TKey, TValueImpl> copyOfDictionary = _token.ToObject<Dictionary<TKey, TValueImpl>>();
                foreach(KeyValuePair<TKey, TValueImpl> pair in copyOfDictionary)
                {
                    // Load the fieldObject
                    TValueImpl fieldObject = new TValueImpl();
                    // The loaded object is stored in the dictionary in place of the deserialized
                    // pair.Value.
                    fieldObject.LoadFields(pair.Value.ToJson(false));
                    FieldObjectDictionary.Add(pair.Key, fieldObject);
                }

                FieldObjectDictionary.DetectChanges();

                _object = FieldObjectDictionary;
                _token = null;
            }

            return (IDictionary<TKey, TValue>)_object;
        }

        /// <summary>
        /// Get the field as it was saved. Mainly used by Generated Schema code.
        /// </summary>
        /// <returns></returns>
        public object GetRaw() =>
            _object;

        /// <summary>
        /// Serializes the field value to a json object.
        /// </summary>
        /// <returns>The json representation of the field value.</returns>
        public JToken ToToken()
        {
            // An untouched token is sent back as received, without a round trip through the
            // object.
            if(_token != null) return _token;

            // Tracking collections and dictionaries serialize themselves so nested field objects
            // keep their own JSON form.
            FieldObject.IFieldCollection fieldCollectionObject = _object as FieldObject.IFieldCollection;
            if(fieldCollectionObject != null) return fieldCollectionObject.ToJson();

            FieldObject.IFieldDictionary fieldDictionaryObject = _object as FieldObject.IFieldDictionary;
            if(fieldDictionaryObject != null) return fieldDictionaryObject.ToJson();

            FieldObject fieldObject = _object as FieldObject;
            if(fieldObject != null) return fieldObject.ToJson(false);

            // Checked after the typed checks because null matches none of them; JToken.FromObject
            // would reject null.
            if(_object == null) return null;

            return JToken.FromObject(_object);
        }
    }
}
