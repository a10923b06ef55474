using System;
using System.Collections.Generic;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Plugins.Correlation.Searching;

namespace Lantedor.Plugins.Correlation.ReportFilter
{
    /// <summary>
    /// Filter of the text search: datums matching a text, near a place at a time.
    /// </summary>
    public class DefaultTextSearchReportFilter
    {
        public DateTime TimeUtc { get; set; }

        public GeoCoordinate Location { get; set; }

        public string DefaultText { get; set; }

        public DefaultTextSearchReportFilter(DateTime timeUtc, GeoCoordinate location)
        {
            TimeUtc = timeUtc;
            Location = location;
        }
    }

    /// <summary>
    /// Filter of the search of every data type around a place and time.
    /// </summary>
    public class GetAllCorrelatedDataReportFilter
    {
        public GeospatialAndTemporalQueryParameters Parameters { get; set; }
    }

    /// <summary>
    /// Filter of the search of the given data types, with conditions on their fields.
    /// </summary>
    public class GetCorrelatedDataForTypesReportFilter
    {
        public List<Guid> TypeGuids { get; set; }

        public GeospatialAndTemporalQueryParameters Parameters { get; set; }

        public List<ExtendedAttributeSearchTerm> AdditionalQueryParameters { get; set; }
    }

    /// <summary>
    /// Filter of the search of datums by key.
    /// </summary>
    public class GetDatumsByIdReportFilter
    {
        public List<DatumKey> Keys { get; set; }
    }

    /// <summary>
    /// Filter of the search of extended information of datums.
    /// </summary>
    public class GetExtendedInformationReportFilter
    {
        public List<ExtendedInformationQueryTerm> SearchTerms { get; set; }
    }
}
