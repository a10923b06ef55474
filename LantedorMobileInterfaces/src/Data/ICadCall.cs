using System;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Abstract representation of a CAD Call alert
    /// </summary>
    public interface ICadCall : IAlert
    {
        /// <summary>
        /// The date when the CAD key has been entered.
        /// </summary>
        decimal EntryDateHn { get; set; }

        /// <summary>
        /// These members carry CAD call fields as given by the CAD provider.
        /// </summary>
        string ServiceArea { get; set; }

        string CallerLocation { get; set; }

        string Atom { get; set; }

        string ResponseArea { get; set; }

        string ConDispatchGroup { get; set; }

        string PriorityString { get; set; }

        bool Assigned { get; set; }

        bool Stacked { get; set; }

        /// <summary>
        /// Held as decimal, as EntryDateHn is.
        /// </summary>
        decimal TransactionId { get; set; }

        DateTime TransactionDateUtc { get; set; }

        string TransactionType { get; set; }

        string EventNumber { get; set; }

        DateTime EntryDateUtc { get; set; }

        /// <summary>
        /// Nullable, unlike the IGunshot coordinates; a call may come without a position.
        /// </summary>
        double? Latitude { get; set; }

        double? Longitude { get; set; }

        string Beat { get; set; }

        string District { get; set; }

        string Status { get; set; }

        /// <summary>
        /// The CAD type code for this event.
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// If Type is a service key, specifies the grouping to which the key belongs.
        /// </summary>
        string Group { get; set; }

        /// <summary>
        /// Contains the dispatch address of the CAD call, set to null if not.
        /// supplied by the CAD provider.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Distinct from the Priority on IAlert.
        /// </summary>
        int Version { get; set; }
    }
}
