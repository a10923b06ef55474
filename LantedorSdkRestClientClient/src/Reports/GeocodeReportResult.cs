/*
 * Turns a geocode reply into GeocodingResult rows, one per row from GetRows. It reads twelve cells
 * by position and converts each with ToSafeValue. GetResults then exposes the list through the
 * shared IReportInstanceResult interface.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using Newtonsoft.Json.Linq;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class GeocodeReportResult : ReportResult, IGeocodeReportResult
    {
        public List<IGeocodingResult> GeocodingResults
        {
            get;
            private set;
        }
        public GeocodeReportResult()
        {
        }
        public GeocodeReportResult(JObject obj) : base(obj)
        {
        }
        /// <summary>
        /// Depends on ParseSpecificResponse having assigned GeocodingResults; before that, Cast
        /// throws ArgumentNullException.
        /// </summary>
        public override IList<IReportInstanceResult> GetResults()
        {
            return GeocodingResults.Cast<IReportInstanceResult>().ToList();
        }
        /// <summary>
        /// Cell order: 0 Address, 1 X, 2 Y, 3 IsUnknown, 4 StreetNumber, 5 Locality, 6
        /// AdminstrativeArea2, 7 AdministrativeArea1, 8 Country, 9 PostalCode, 10 ConfidenceScore,
        /// 11 DisplayAddress. Moving a column on either side shifts every later value into the
        /// wrong property, and a row with fewer than twelve cells throws at the indexer.
        /// </summary>
        protected override void ParseSpecificResponse(JObject body)
        {
            List<List<JToken>> response = GetRows(body);
            GeocodingResults = new List<IGeocodingResult>();
            foreach (List<JToken> tokens in response)
            {
                GeocodingResult res = new GeocodingResult();
                res.Address = tokens[0].ToSafeValue<string>();
                res.X = tokens[1].ToSafeValue<double>();
                res.Y = tokens[2].ToSafeValue<double>();
                res.IsUnknown = tokens[3].ToSafeValue<bool>();
                res.StreetNumber = tokens[4].ToSafeValue<string>();
                res.Locality = tokens[5].ToSafeValue<string>();
                res.AdminstrativeArea2 = tokens[6].ToSafeValue<string>();
                res.AdministrativeArea1 = tokens[7].ToSafeValue<string>();
                res.Country = tokens[8].ToSafeValue<string>();
                res.PostalCode = tokens[9].ToSafeValue<string>();
                res.ConfidenceScore = tokens[10].ToSafeValue<double>();
                res.DisplayAddress = tokens[11].ToSafeValue<string>();
                GeocodingResults.Add(res);
            }
        }

        /// <summary>
        /// One geocoding row. X, Y and ConfidenceScore are doubles read from cells 1, 2 and 10, so
        /// their ranges are whatever the reply holds.
        /// </summary>
        public class GeocodingResult : ReportInstanceResult, IGeocodingResult
        {
            public string Address
            {
                get;
                set;
            }
            public double X
            {
                get;
                set;
            }
            public double Y
            {
                get;
                set;
            }
            public bool IsUnknown
            {
                get;
                set;
            }
            public string StreetNumber
            {
                get;
                set;
            }
            public string Locality
            {
                get;
                set;
            }
            public string AdminstrativeArea2
            {
                get;
                set;
            }
            public string AdministrativeArea1
            {
                get;
                set;
            }
            public string Country
            {
                get;
                set;
            }
            public string PostalCode
            {
                get;
                set;
            }
            public double ConfidenceScore
            {
                get;
                set;
            }
            public string DisplayAddress
            {
                get;
                set;
            }
        }
    }
}
