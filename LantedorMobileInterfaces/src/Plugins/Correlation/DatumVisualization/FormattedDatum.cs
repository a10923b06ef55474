using System.Collections.Generic;
using Lantedor.Plugins.Correlation.Models;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// A datum as its descriptor shows it: title, description and fields, whose images are made
    /// as TImage.
    /// </summary>
    public class FormattedDatum<TImage>
    {
        public FormattedDatum(CorrelatedDatum datum)
        {
            Datum = datum;
        }

        public CorrelatedDatum Datum { get; }

        public DatumFieldValue Title { get; set; }

        public DatumFieldValue Description { get; set; }

        public List<DatumFieldValue> Fields { get; set; } = new List<DatumFieldValue>();
    }
}
