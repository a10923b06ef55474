using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Typed result of a visitor activity report: each returned row becomes one Visitor, read by
    /// column position rather than by name.
    /// </summary>
    public class VisitorActivitiesReportResult : ReportResult, IVisitorActivitiesReportResult
    {
        /// <summary>
        /// The Visitors returned
        /// </summary>
        public List<IVisitor> Visitors { get; private set; }

        /// <summary>
        /// Constructor without parameter
        /// Used for the deserialization
        /// </summary>
        public VisitorActivitiesReportResult() { }

        /// <summary>
        /// Constructor with a JObject as a parameter
        /// Used to parse a response
        /// A parameter cannot be added to the previus constructor
        /// because it would override the behavior of the deserialization
        /// </summary>
        /// <param name="obj">JObject</param>
        public VisitorActivitiesReportResult(JObject obj) : base(obj) { }

        /// <summary>
        /// Returns the match results from the report
        /// </summary>
        /// <returns>List of results</returns>
        public override IList<IReportInstanceResult> GetResults()
        {
            // Visitors is only set by ParseSpecificResponse, so calling this on an instance that
            // never parsed a body throws instead of returning an empty list.
            return Visitors.Cast<IReportInstanceResult>().ToList();
        }

        /// <summary>
        /// This method does the parsing operation that is specific
        /// to the report type.
        /// Each report type has a different structure for the return values
        /// </summary>
        /// <param name="body">Body to parse</param>
        protected override void ParseSpecificResponse(JObject body)
        {
            // Rows are read by fixed index, so the column order here must match the order the
            // gateway returns; a reordered or added column shifts every field after it.
            var results = GetRows(body);
            // A fresh list per parse, so parsing again replaces earlier visitors instead of
            // appending to them.
            Visitors = new List<IVisitor>();
            foreach (var item in results)
            {
                Visitor visitor = new Visitor();
                // ToSafeValue is used for every column so a missing or null cell leaves the field
                // at its type's default instead of failing the whole row.
                visitor.Guid = item[0].ToSafeValue<Guid>();
                visitor.Name = item[1].ToSafeValue<string>();
                visitor.FirstName = item[2].ToSafeValue<string>();
                visitor.LastName = item[3].ToSafeValue<string>();
                visitor.EmailAddress = item[4].ToSafeValue<string>();
                visitor.Description = item[5].ToSafeValue<string>();
                // An empty date cell gives DateTime.MinValue, so callers cannot tell "not set"
                // from a real date without checking for that value.
                visitor.ActivationDate = item[6].ToSafeValue<DateTime>();
                visitor.ExpirationDate = item[7].ToSafeValue<DateTime>();
                visitor.CheckinDate = item[8].ToSafeValue<DateTime>();
                visitor.CheckoutDate = item[9].ToSafeValue<DateTime>();
                visitor.IsArchived = item[10].ToSafeValue<bool>();
                // An empty escort cell gives Guid.Empty, which reads as "no escort".
                visitor.Escort = item[11].ToSafeValue<Guid>();
                visitor.MandatoryEscort = item[12].ToSafeValue<bool>();
                Visitors.Add(visitor);
            }
        }

        /// <summary>
        /// Class for storing Visitor Activity report instance results
        /// </summary>
        public class Visitor : ReportInstanceResult, IVisitor
        {
            /// <summary>
            /// Entity GUID
            /// </summary>
            public Guid Guid { get; set; }
            /// <summary>
            /// Full name of the Visitor
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// First name
            /// </summary>
            public string FirstName { get; set; }
            /// <summary>
            /// Last name
            /// </summary>
            public string LastName { get; set; }
            /// <summary>
            /// Email address
            /// </summary>
            public string EmailAddress { get; set; }
            /// <summary>
            /// Description
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// Activation date
            /// </summary>
            public DateTime ActivationDate { get; set; }
            /// <summary>
            /// Expiration date
            /// </summary>
            public DateTime ExpirationDate { get; set; }
            /// <summary>
            /// Checkin date
            /// </summary>
            public DateTime CheckinDate { get; set; }
            /// <summary>
            /// Checkout date.
            /// </summary>
            public DateTime CheckoutDate { get; set; }
            /// <summary>
            /// Whether the entity is logically deleted (archived)
            /// </summary>
            public bool IsArchived { get; set; }
            /// <summary>
            /// Escort
            /// </summary>
            public Guid Escort { get; set; }
            /// <summary>
            /// Mandatory Escort
            /// </summary>
            public bool MandatoryEscort { get; set; }

        }

    }
}
