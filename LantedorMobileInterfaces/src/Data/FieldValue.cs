using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Xamarin.Forms;


namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Wraps a DatumFieldValue for binding, resolving its value at once when available or after its
    /// Loaded event.
    /// </summary>
    public sealed class FieldValue : Bindable
    {
        /// <summary>
        /// Raised on the main thread once a deferred value has been set; never raised when the
        /// value was available at construction.
        /// </summary>
        public event EventHandler Loaded;

        private object _value;
        private bool _isLoading;

        /// <summary>
        /// The datum field type.
        /// </summary>
        public FieldType FieldType { get; }

        /// <summary>
        /// The field header / title.
        /// </summary>
        public string Header { get; }

        /// <summary>
        /// The reference object to the <see cref="DatumFieldValue"/>.
        /// </summary>
        public DatumFieldValue DatumFieldValue { get; }

        /// <summary>
        /// Indicates whether the field is still retrieving its value or than not.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        /// <summary>
        /// The field value.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// Creates an instance of a datum field value.
        /// </summary>
        public FieldValue(DatumFieldValue fieldValue)
        {
            DatumFieldValue = fieldValue;
            FieldType = fieldValue.FieldType;
            Header = fieldValue.Display;

            if (fieldValue.IsLoaded)
            {
                // Already-loaded fields are read as ImageSource, whatever their FieldType.
                Value = fieldValue.GetValue<ImageSource>();
            }
            else if (fieldValue is DatumEntityField entityField)
            {
                // Entity fields expose their entity directly and never wait for loading.
                Value = entityField.Entity;
            }
            else
            {
                // Stays true until the source raises Loaded; the handler is never detached, so the
                // source keeps this instance alive.
                IsLoading = true;
                fieldValue.Loaded += OnFieldValueLoaded;
            }
        }

        public override string ToString()
        {
            return $"{GetType().Name} : {Header}";
        }

        private void OnFieldValueLoaded(object sender, EventArgs e)
        {
            // Loaded may fire off the UI thread; bound properties must change on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                // IsLoading is cleared before Value is set, so bindings see the loading state end
                // first.
                Value = DatumFieldValue.GetValue<ImageSource>();
                Loaded?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
