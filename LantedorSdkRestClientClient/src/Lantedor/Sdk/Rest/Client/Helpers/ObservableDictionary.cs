using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// An implementation of an observable Dictionary
    /// that notifies about changes in the items collection.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {

        /// <summary>
        /// Add, Remove and Clear hide the base methods rather than override them. Changes made
        /// through a Dictionary or IDictionary reference, or through the indexer, raise no events.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;
  
        #region Methods
        /// <summary>
        /// Adds an element with the provided key and value to the System.Collections.Generic.Dictionary'2.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        public void Add(TKey key, TValue value)
        {
            //call to base method
            base.Add(key, value);
            //ensure item was added, then fire notification
            TValue addedValue;
            // base.Add throws on a duplicate key, so no event is raised in that case.
            if (!this.TryGetValue(key, out addedValue)) return;
            //set index
            var index = IndexOf(Keys, key);
            //fire notification
            OnPropertyChanged("Count");
            OnPropertyChanged("Values");
            OnCollectionChanged(NotifyCollectionChangedAction.Add, value, index);
        }

        /// <summary>
        /// Removes the System.Collections.Generic.Dictionary'2 element with the specified key.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        public void Remove(TKey key)
        {
            //ensure item exists, then fire notification
            TValue removedValue;
            // A missing key is a silent no-op and raises no events.
            if(!TryGetValue(key, out removedValue)) return;
            //index start point
            var index = IndexOf(Keys, key);
            base.Remove(key);
            //fire notification
            OnPropertyChanged("Count");
            OnPropertyChanged("Values");
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, removedValue, index);
        }

        /// <summary>
        /// Removes all items from the System.Collections.Generic.Dictionary'2.
        /// </summary>
        public void Clear()
        {
            // Reset carries no items, so listeners must re-read the whole dictionary.
            base.Clear();
            //fire notification
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, null);
        }

        /// <summary>
        /// Fires notification for a changed property with the provided argument.
        /// </summary>
        /// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires notification for a changed collection with the provided argument.
        /// </summary>
        /// <param name="e">A <see cref="NotifyCollectionChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            //call to event
            CollectionChanged?.Invoke(this, e);
        }

        #endregion

        #region Private Methods

        ///<summary>
        /// Fires notification for a changed property with the provided property name.
        /// </summary>
        /// <param name="propertyName">A <see cref="string"/> that contains the property to notify about.</param>
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fires notification for a changed collection with the provided arguments.
        /// </summary>
        /// <param name="action">A value of <see cref="NotifyCollectionChangedAction"/> that describes the type of action.</param>
        /// <param name="item">The item that is affected.</param>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, object item)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item));
        }

        /// <summary>
        /// Fires notification for a changed collection with the provided arguments.
        /// </summary>
        /// <param name="action">A value of <see cref="NotifyCollectionChangedAction"/> that describes the type of action.</param>
        /// <param name="item">The item that is affected.</param>
        /// <param name="index">A value that indicates the index of the item in the collection.</param>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        /// <summary>
        /// Obtains the index of a key in a collection of keys.
        /// </summary>
        /// <param name="keys">A <see cref="KeyCollection"/> that contains the keys in the Dictionary</param>
        /// <param name="key">The key to obtain the index from</param>
        /// <returns>An index between 0 and <see cref="KeyCollection"/> - 1 which indicates the queried key index.</returns>
        private int IndexOf(KeyCollection keys, TKey key)
        {
            // Linear scan in enumeration order, costing O(n) per change. Returns -1 when the key
            // is absent.
            var index = 0;
            foreach (TKey value in keys)
            {
                if (Equals(value, key)) return index;
                index++;
            }

            return -1;
        }

        #endregion

    }
}
