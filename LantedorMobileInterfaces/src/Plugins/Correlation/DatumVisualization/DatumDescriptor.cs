using System.Collections.Generic;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// How the datums of one type are shown, read from their registration's JSON descriptor. Texts
    /// are templates: "{Name}" stands for the datum's value of that name (SourceId, TimestampUtc,
    /// Latitude, Longitude or one of its additional parameters).
    /// </summary>
    public class DatumDescriptor
    {
        public bool IsVisible { get; set; } = true;

        public bool IsClusterable { get; set; } = true;

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The letter of the icon drawn when there is no other; the type name's first letter when
        /// empty.
        /// </summary>
        public string Letter { get; set; }

        /// <summary>
        /// "shape:" and SVG path data, "image:" and the name of one of the Images, or a font icon
        /// name (a template).
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Colours of the icon, as "#RRGGBB" or a colour name.
        /// </summary>
        public string Background { get; set; }

        public string Foreground { get; set; }

        public List<DatumFieldDescriptor> Fields { get; set; } = new List<DatumFieldDescriptor>();

        /// <summary>
        /// Images by name, in base64.
        /// </summary>
        public Dictionary<string, string> Images { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// One field shown for a datum: its header, how it is shown, and either its value (a template)
    /// or the key of the extended information that gives it.
    /// </summary>
    public class DatumFieldDescriptor
    {
        public string Display { get; set; }

        public FieldType Type { get; set; }

        public string Value { get; set; }

        public string ExtendedKey { get; set; }
    }
}
