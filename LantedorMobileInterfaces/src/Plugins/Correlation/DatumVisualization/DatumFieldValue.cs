using System;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// One field of a formatted datum: its header, how it is shown, and its value, which may
    /// arrive later (Loaded is raised then).
    /// </summary>
    public class DatumFieldValue
    {
        private object _value;

        public FieldType FieldType { get; set; }

        /// <summary>
        /// The header shown for the field.
        /// </summary>
        public string Display { get; set; }

        /// <summary>
        /// Key of the extended information the value comes from; empty for plain values.
        /// </summary>
        public string ExtendedKey { get; set; }

        public bool IsLoaded { get; private set; }

        public event EventHandler Loaded;

        /// <summary>
        /// Sets the value and raises Loaded.
        /// </summary>
        public void SetValue(object value)
        {
            _value = value;
            IsLoaded = true;
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The value; images in it were made as TImage when the datum was formatted.
        /// </summary>
        public object GetValue<TImage>()
        {
            return _value;
        }
    }

    /// <summary>
    /// A field naming an entity of the system by its id.
    /// </summary>
    public class DatumEntityField : DatumFieldValue
    {
        public Guid Entity { get; set; }
    }
}
