/*
 * Describes a credential entity whose properties each map to a server field named by the Field
 * attribute; most also carry a FieldValidFlags attribute.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICredentialEntity : IEntity
    {
        #region Properties
        [Field("AccessStatus"), FieldValidFlags(2u)]
        string AccessStatus { get; set; }

        [Field("ActivationDate"), FieldValidFlags(2u)]
        DateTime ActivationDate { get; set; }

        [Field("BadgeTemplate"), FieldValidFlags(2u)]
        Guid BadgeTemplate { get; set; }

        [Field("Cardholder"), FieldValidFlags(2u)]
        Guid Cardholder { get; set; }

        [Field("CardNumber")]
        long CardNumber { get; set; }

        /// <summary>
        /// Get-only, so callers can read the code through this interface but cannot assign it.
        /// </summary>
        [Field("CredentialCode"), FieldValidFlags(2u)]
        string CredentialCode { get; }

        /// <summary>
        /// Carries FieldValidFlags(1u), unlike the 2u on every other flagged property in this
        /// interface.
        /// </summary>
        [Field("CredentialType"), FieldValidFlags(1u)]
        string CredentialType { get; set; }

        [Field("ExpirationDate"), FieldValidFlags(2u)]
        DateTime ExpirationDate { get; set; }

        [Field("ExpirationDuration"), FieldValidFlags(2u)]
        int ExpirationDuration { get; set; }

        [Field("ExpirationMode"), FieldValidFlags(2u)]
        string ExpirationMode { get; set; }

        /// <summary>
        /// CardNumber, Facility, Format and KeyPad carry no FieldValidFlags attribute.
        /// </summary>
        [Field("Facility")]
        long Facility { get; set; }

        [Field("Format")]
        Guid Format { get; set; }

        /// <summary>
        /// Get-only, like CredentialCode.
        /// </summary>
        [Field("FormatFriendlyName"), FieldValidFlags(2u)]
        string FormatFriendlyName { get; }

        /// <summary>
        /// Write-only: the keypad value can be set but never read back through this interface.
        /// </summary>
        [Field("KeyPad")]
        int KeyPad { set; }

        [Field("UniqueId"), FieldValidFlags(2u)]
        string UniqueId { get; set; }

        #endregion
    }
}
