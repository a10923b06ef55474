using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    // Parent FieldObject will grab an ObservableCollection from child's fields
    public class ObserverCollection<T>
    {
        /// <summary>
        /// Keeps the parent's field in step with the collection. Every change rewrites the whole
        /// field as a fresh JArray.
        /// </summary>
        protected String _fieldName;
        protected ObservableCollection<T> _values = null;
        protected FieldObject _parent = null;

        #region constructors
        public ObserverCollection(FieldObject parent, String fieldName)
        {
            _parent = parent;
            _fieldName = fieldName;

            // If GetField returns null, the subscription on the next line throws.
            _values = _parent.GetField<ObservableCollection<T>>(_fieldName);
            _values.CollectionChanged += OnCollectionChanged;
        }
        #endregion

        #region accessors
        /// <summary>
        /// Get the ObservableCollection which is hooked up to CollectionChanged event
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<T> Get()
        {
            return _values;
        }
        #endregion

        #region callbacks
        protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_values != null)
            {
                // generate a JArray of values in new collection and set it on parent
                var vals = new JArray();
                foreach (T value in _values)
                {
                    // JArray.Add converts each element, so T must be a type that JSON.NET can turn
                    // into a token.
                    vals.Add(value);
                }
                _parent.SetField(_fieldName, vals);
            }
        }
        #endregion
    }

    // This example is for collections of IFieldObjects
    public class ObserverCollectionField<T> : ObserverCollection<T>
    where T : IFieldObject
    {
        #region constructors
        public ObserverCollectionField(FieldObject parent, String fieldName)
            : base(parent, fieldName)
        {
            // hook up PropertyChanged on each element of the collection and CollectionChanged on the collection
            foreach (T field in _values)
            {
                // Each element must be a FieldObject; any other IFieldObject leaves fieldObject
                // null and the next line throws. Elements added later are subscribed when the
                // collection changes.
                FieldObject fieldObject = (object)field as FieldObject;
                fieldObject.PropertyChanged += OnElemPropertyChanged;
            }
            _values.CollectionChanged += OnCollectionChanged;
        }
        #endregion

        #region callbacks
        /// <summary>
        /// Elem property changed callback scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnElemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // generate a JArray of values in new collection and set it on parent
            OnCollectionChanged(this, null);
        }

        /// <summary>
        /// Collection changed callback scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // e is only read for added and removed elements, so element property changes can call this with null.
            if (e != null && e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    FieldObject oldObject = item as FieldObject;
                    if (oldObject != null)
                        oldObject.PropertyChanged -= OnElemPropertyChanged;
                }
            }
            if (e != null && e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    FieldObject newObject = item as FieldObject;
                    if (newObject != null)
                    {
                        newObject.PropertyChanged -= OnElemPropertyChanged;
                        newObject.PropertyChanged += OnElemPropertyChanged;
                    }
                }
            }
            if (_values != null)
            {
                // generate a JArray of values in new collection and set it on parent
                var vals = new JArray();
                foreach (T field in _values)
                {
                    // Elements go through ToJson, so the field holds their JSON form rather than a
                    // direct conversion of T.
                    vals.Add(field.ToJson());
                }
                _parent.SetField(_fieldName, vals);
            }
        }
        #endregion
    }
}
