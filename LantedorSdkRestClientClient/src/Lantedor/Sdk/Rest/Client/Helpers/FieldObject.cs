using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// An object whose properties are named fields of the JSON the server sends. Each field keeps its raw token
    /// until a property reads it as a type.
    /// </summary>
    public class FieldObject : IFieldObject, INotifyPropertyChanged, IDisposable
    {
        private readonly Dictionary<string, FieldValue> _fields = new Dictionary<string, FieldValue>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Guards the field values.</summary>
        public object Lock { get; } = new object();

        /// <summary>The object holding the relation this object was read from.</summary>
        public RestObject ROParent { get; set; }

        /// <summary>Whether a field was changed since it was read; clearing it takes the changes as sent.</summary>
        public virtual bool IsDirty
        {
            get => _isDirty;
            set
            {
                _isDirty = value;
                if (!value)
                {
                    lock (Lock)
                    {
                        foreach (var fieldValue in _fields.Values)
                            fieldValue.Dirty = false;
                    }
                }
            }
        }

        private bool _isDirty;

        /// <summary>The fields changed since they were read.</summary>
        public JObject GetDirtyFields()
        {
            var json = new JObject();
            foreach (var pair in AllValues.Where(x => x.Value.Dirty))
                json[pair.Key] = pair.Value.ToToken() ?? JValue.CreateNull();
            return json;
        }

        /// <summary>The names of the fields present.</summary>
        public IEnumerable<string> AllFieldsKey
        {
            get { lock (Lock) return _fields.Keys.ToList(); }
        }

        /// <summary>The fields present with their values.</summary>
        public IEnumerable<KeyValuePair<string, FieldValue>> AllValues
        {
            get { lock (Lock) return _fields.ToList(); }
        }

        public virtual void InitializeAllFields()
        {
        }

        /// <summary>Lets go of the field values and of the parent once the object is no longer used.</summary>
        public virtual void Dispose()
        {
            lock (Lock)
                _fields.Clear();
            ROParent = null;
        }

        /// <summary>Called once fields were loaded from the server.</summary>
        protected virtual void FieldLoaded()
        {
        }

        public void LoadFields(JObject config)
        {
            if (config == null)
                return;

            lock (Lock)
            {
                foreach (var property in config.Properties())
                {
                    _fields[property.Name] = new FieldValue(property.Name, property.Value);
                }
            }

            FieldLoaded();
        }

        /// <summary>Loads the fields of a JSON object given as text.</summary>
        public void LoadFields(string json)
        {
            LoadFields(JObject.Parse(json));
        }

        public void LoadFrom(IFieldObject source)
        {
            if (source == null)
                return;

            LoadFields(source.ToJson(false));
        }

        public JObject ToJson(bool camelCase = false)
        {
            var json = new JObject();
            foreach (var pair in AllValues)
            {
                string name = camelCase && pair.Key.Length > 0 ? char.ToLowerInvariant(pair.Key[0]) + pair.Key.Substring(1) : pair.Key;
                json[name] = pair.Value.ToToken() ?? JValue.CreateNull();
            }

            return json;
        }

        /// <summary>Reads every field through its property, so each value is held as its typed object.</summary>
        public void ExpandValueForSerialization()
        {
            foreach (var property in GetType().GetProperties())
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0 && property.GetCustomAttribute<FieldAttribute>() != null)
                    property.GetValue(this);
            }
        }

        public override string ToString()
        {
            return ToJson().ToString();
        }

        public bool HasField(string fieldName)
        {
            lock (Lock) return fieldName != null && _fields.ContainsKey(fieldName);
        }

        private FieldValue Find(string fieldName)
        {
            lock (Lock)
            {
                _fields.TryGetValue(fieldName ?? string.Empty, out FieldValue value);
                return value;
            }
        }

        public string GetField([CallerMemberName] string fieldName = null)
        {
            return Find(fieldName)?.Get();
        }

        public T GetField<T>([CallerMemberName] string fieldName = null)
        {
            var value = Find(fieldName);
            if (value == null)
                return default(T);

            if (!value.IsExtracted && value.ToToken() is JToken token && token.Type == JTokenType.Null)
                return default(T);

            return value.Get<T>();
        }

        public T GetFieldObject<TImpl, T>([CallerMemberName] string fieldName = null) where TImpl : FieldObject, new() where T : class, IFieldObject
        {
            var value = Find(fieldName);
            if (value == null || (!value.IsExtracted && !(value.ToToken() is JObject)))
                return null;

            return value.GetFieldObject<TImpl, T>();
        }

        public IList<T> GetFieldArray<T>([CallerMemberName] string fieldName = null)
        {
            return EnsureToken(fieldName, JTokenType.Array, () => new JArray()).GetFieldArray<T>(this, fieldName);
        }

        public IList<T> GetFieldObjectArray<TImpl, T>([CallerMemberName] string fieldName = null) where TImpl : FieldObject, new() where T : class, IFieldObject
        {
            return EnsureToken(fieldName, JTokenType.Array, () => new JArray()).GetFieldObjectArray<TImpl, T>(this, fieldName);
        }

        public IDictionary<TKey, TValue> GetFieldDictionary<TKey, TValue>([CallerMemberName] string fieldName = null)
        {
            return EnsureToken(fieldName, JTokenType.Object, () => new JObject()).GetFieldDictionary<TKey, TValue>(this, fieldName);
        }

        public IDictionary<TKey, TValue> GetFieldObjectDictionary<TKey, TValueImpl, TValue>([CallerMemberName] string fieldName = null) where TValueImpl : FieldObject, TValue, new() where TValue : class, IFieldObject
        {
            return EnsureToken(fieldName, JTokenType.Object, () => new JObject()).GetFieldObjectDictionary<TKey, TValueImpl, TValue>(this, fieldName);
        }

        /// <summary>
        /// Returns the value of a collection field, holding an empty collection when the field is missing or null.
        /// </summary>
        private FieldValue EnsureToken(string fieldName, JTokenType type, Func<JToken> empty)
        {
            lock (Lock)
            {
                if (!_fields.TryGetValue(fieldName, out FieldValue value) || (!value.IsExtracted && value.ToToken()?.Type != type))
                {
                    value = new FieldValue(fieldName, empty());
                    _fields[fieldName] = value;
                }

                return value;
            }
        }

        /// <summary>
        /// Sets a field from a property (the field name is the property's, or the one given).
        /// Some callers name the field first: with a string value both forms read alike, so a first argument written as a
        /// name (a string literal or nameof) is taken as the field name.
        /// </summary>
        public void SetField<T>(T value, [CallerMemberName] string fieldName = null, [CallerArgumentExpression(nameof(value))] string valueExpression = null)
        {
            if (value is string name && valueExpression != null && (valueExpression.StartsWith("\"") || valueExpression.StartsWith("$\"") || valueExpression.StartsWith("nameof(")))
            {
                SetToken(name, fieldName);
                return;
            }

            SetToken(fieldName, ToToken(value));
        }

        /// <summary>Sets a field named first.</summary>
        public void SetField(string fieldName, JToken value)
        {
            SetToken(fieldName, value);
        }

        public void SetFieldObject(IFieldObject value, [CallerMemberName] string fieldName = null)
        {
            SetToken(fieldName, ToToken(value));
        }

        public void SetFieldObject(string fieldName, IFieldObject value)
        {
            SetToken(fieldName, ToToken(value));
        }

        public void SetFieldArray<T>(IEnumerable<T> values, [CallerMemberName] string fieldName = null)
        {
            SetToken(fieldName, ToToken(values));
        }

        public void SetFieldArray<T>(string fieldName, IEnumerable<T> values)
        {
            SetToken(fieldName, ToToken(values));
        }

        public void SetFieldDictionary<TKey, TValue>(IDictionary<TKey, TValue> values, [CallerMemberName] string fieldName = null)
        {
            SetToken(fieldName, ToToken(values));
        }

        public void SetFieldDictionary<TKey, TValue>(string fieldName, IDictionary<TKey, TValue> values)
        {
            SetToken(fieldName, ToToken(values));
        }

        /// <summary>Sets a field to a value read from elsewhere, without marking the object changed.</summary>
        public void SetFieldValue(string fieldName, object value)
        {
            lock (Lock)
            {
                _fields[fieldName] = new FieldValue(fieldName, ToToken(value));
            }
        }

        private void SetToken(string fieldName, JToken token)
        {
            lock (Lock)
            {
                if (_fields.TryGetValue(fieldName, out FieldValue value))
                    value.Set(token);
                else
                    _fields[fieldName] = new FieldValue(fieldName, token) { Dirty = true };
            }

            IsDirty = true;
            RaisePropertyChanged(fieldName);
        }

        /// <summary>Marks a field changed in place (a collection it holds was changed).</summary>
        private void FieldChanged(string fieldName)
        {
            lock (Lock)
            {
                if (_fields.TryGetValue(fieldName, out FieldValue value))
                    value.Dirty = true;
            }

            IsDirty = true;
            RaisePropertyChanged(fieldName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Converts a value to the JSON the server takes.</summary>
        internal static JToken ToToken(object value)
        {
            switch (value)
            {
                case null:
                    return JValue.CreateNull();
                case JToken token:
                    return token;
                case FieldObject fieldObject:
                    return fieldObject.ToJson(false);
                case IFieldCollection collection:
                    return collection.ToJson();
                case IFieldDictionary dictionary:
                    return dictionary.ToJson();
                case IDictionary map:
                    var json = new JObject();
                    foreach (DictionaryEntry entry in map)
                        json[entry.Key.ToString()] = ToToken(entry.Value);
                    return json;
                case IEnumerable items when !(value is string):
                    return new JArray(items.Cast<object>().Select(ToToken));
                default:
                    return JToken.FromObject(value);
            }
        }

        /// <summary>A collection held in a field.</summary>
        public interface IFieldCollection
        {
            JToken ToJson();
        }

        /// <summary>A dictionary held in a field.</summary>
        public interface IFieldDictionary
        {
            JToken ToJson();
        }

        /// <summary>
        /// The list read from an array field; a change to it is written back to the field.
        /// </summary>
        public class FieldCollection<TImpl, T> : ObservableCollection<T>, IFieldCollection
        {
            private readonly FieldObject _parent;
            private readonly string _fieldId;
            private bool _tracking;

            public FieldCollection(FieldObject parent, string fieldId)
            {
                _parent = parent;
                _fieldId = fieldId;
            }

            /// <summary>From now on, changes mark the parent changed.</summary>
            public void DetectChanges()
            {
                _tracking = true;
            }

            protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                base.OnCollectionChanged(e);
                if (_tracking && _parent != null)
                    _parent.FieldChanged(_fieldId);
            }

            public JToken ToJson()
            {
                return new JArray(this.Select(x => ToToken(x)));
            }
        }

        /// <summary>
        /// The dictionary read from an object field; a change to it is written back to the field.
        /// </summary>
        public class FieldDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IFieldDictionary
        {
            private readonly FieldObject _parent;
            private readonly string _fieldId;
            private bool _tracking;

            public FieldDictionary(FieldObject parent, string fieldId)
            {
                _parent = parent;
                _fieldId = fieldId;
            }

            public void DetectChanges()
            {
                _tracking = true;
            }

            public new void Add(TKey key, TValue value)
            {
                base.Add(key, value);
                Changed();
            }

            public new TValue this[TKey key]
            {
                get => base[key];
                set
                {
                    base[key] = value;
                    Changed();
                }
            }

            public new bool Remove(TKey key)
            {
                bool removed = base.Remove(key);
                if (removed)
                    Changed();
                return removed;
            }

            private void Changed()
            {
                if (_tracking && _parent != null)
                    _parent.FieldChanged(_fieldId);
            }

            public JToken ToJson()
            {
                var json = new JObject();
                foreach (var pair in this)
                    json[pair.Key.ToString()] = ToToken(pair.Value);
                return json;
            }
        }
    }
}
