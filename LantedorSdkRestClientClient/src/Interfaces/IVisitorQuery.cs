namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Query class to be used by the <see cref="VisitorQuery"/>.
    /// </summary>
    /// <excludeFromDocs />
    public interface IVisitorQuery: IEntityQuery
    {
        /// <summary>
        /// Gets the access status.
        /// </summary>
        List<string> AccessStatus { get; }

        /// <summary>
        /// Gets or sets the activation time period end value.
        /// </summary>
        DateTime? ActivationTimeEnd { get; set; }

        /// <summary>
        /// Gets or sets the activation time period start value.
        /// </summary>
        DateTime? ActivationTimeStart { get; set; }

        /// <summary>
        /// Gets the cardholder groups.
        /// </summary>
        List<Guid> CardholderGroups { get; }

        /// <summary>
        /// Gets the escorts.
        /// </summary>
        List<Guid> Escorts { get; }

        /// <summary>
        /// Gets or sets the expiration time period end value.
        /// </summary>
        DateTime? ExpirationTimeEnd { get; set; }

        /// <summary>
        /// Gets or sets the expiration time period start value.
        /// </summary>
        DateTime? ExpirationTimeStart { get; set; }

        /// <summary>
        /// Gets or sets the visitor first name.
        /// </summary>
        string FirstName { get; set; }
        
        /// <summary>
        /// Gets or sets the first name order.
        /// </summary>
        string FirstNameOrder { get; set; }

        /// <summary>
        /// Gets or sets the visitor full name.
        /// </summary>
        string FullName { get; set; }

        /// <summary>
        /// Gets or sets the visitor last name.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Gets or sets the last name order.
        /// </summary>
        string LastNameOrder { get; set; }

        /// <summary>
        /// Gets or sets the visitor mobile number.
        /// </summary>
        string MobilePhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the query clause comparison mode.
        /// </summary>
        string QueryClauseComparisonMode { get; set; }
    }
}
