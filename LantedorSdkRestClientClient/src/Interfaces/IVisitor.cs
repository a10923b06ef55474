namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;

    /// <summary>
    /// An abstraction of a visitor record.
    /// </summary>
    public interface IVisitor : IReportInstanceResult
    {
        /// <summary>
        /// Gets the Guid of the visitor entity.
        /// </summary>
        Guid Guid { get; set; }

        /// <summary>
        /// Gets the visitor name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the visitor's first name.
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Gets the visitor's last name.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Gets the visitor email address.
        /// </summary>
        string EmailAddress { get; set; }

        /// <summary>
        /// Gets the visitor's description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the activation date of the visitor.
        /// </summary>
        DateTime ActivationDate { get; set; }

        /// <summary>
        /// Gets the expiration date of the visitor.
        /// </summary>
        DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets the checkin date of the visitor.
        /// </summary>
        DateTime CheckinDate { get; set; }

        /// <summary>
        /// Gets the checkout date of the visitor.
        /// </summary>
        DateTime CheckoutDate { get; set; }

        /// <summary>
        /// Gets a value indicating if the corresponding visitor has been archived. A person is usually archived when he or she becomes disabled, or deleted as a Cardholder/Visitor
        /// </summary>
        bool IsArchived { get; set; }

        /// <summary>
        /// Gets the Guid of the unit entity containing the escort role.
        /// </summary>
        Guid Escort { get; set; }

        /// <summary>
        /// Gets a value indicating if the visitor requires an escort.
        /// </summary>
        bool MandatoryEscort { get; set; }
    }
}
