namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The VisitorEntityFields
    /// </summary>
    public class VisitorEntityFields : EntityFields
    {
        /// <summary> The AccessPermissionLevelField </summary>
        public const string AccessPermissionLevelField = "AccessPermissionLevel";

        /// <summary> The AccessStatusField </summary>
        public const string AccessStatusField = "AccessStatus";

        /// <summary> The ActivationDateField </summary>
        public const string ActivationDateField = "ActivationDate";

        /// <summary> The AntipassbackExemptionField </summary>
        public const string AntipassbackExemptionField = "AntipassbackExemption";

        /// <summary> The AntipassbackExemptionIsInheritedField </summary>
        public const string AntipassbackExemptionIsInheritedField = "AntipassbackExemptionIsInherited";

        /// <summary> The CheckinDateField </summary>
        public const string CheckinDateField = "CheckinDate";

        /// <summary> The CheckoutDateField </summary>
        public const string CheckoutDateField = "CheckoutDate";

        /// <summary> The EmailAddressField </summary>
        public const string EmailAddressField = "EmailAddress";

        /// <summary> The EscortField </summary>
        public const string EscortField = "Escort";

        /// <summary> The Escort2Field </summary>
        public const string Escort2Field = "Escort2";

        /// <summary> The ExpirationDateField </summary>
        public const string ExpirationDateField = "ExpirationDate";

        /// <summary> The ExpirationDurationField </summary>
        public const string ExpirationDurationField = "ExpirationDuration";

        /// <summary> The ExpirationModeField </summary>
        public const string ExpirationModeField = "ExpirationMode";

        /// <summary> The FirstNameField </summary>
        public const string FirstNameField = "FirstName";

        /// <summary> The HasPictureField </summary>
        public const string HasPictureField = "HasPicture";

        /// <summary> The InheritAccessPermissionLevelFromGroupField </summary>
        public const string InheritAccessPermissionLevelFromGroupField = "InheritAccessPermissionLevelFromGroup";

        /// <summary> The IsArchivedField </summary>
        public const string IsArchivedField = "IsArchived";

        /// <summary> The IsVisitorField </summary>
        public const string IsVisitorField = "IsVisitor";

        /// <summary> The LastAccessField </summary>
        public const string LastAccessField = "LastAccess";

        /// <summary> The LastAccessGrantedField </summary>
        public const string LastAccessGrantedField = "LastAccessGranted";

        /// <summary> The LastAccessLocationField </summary>
        public const string LastAccessLocationField = "LastAccessLocation";

        /// <summary> The LastNameField </summary>
        public const string LastNameField = "LastName";

        /// <summary> The MandatoryEscortField </summary>
        public const string MandatoryEscortField = "MandatoryEscort";

        /// <summary> The MobilePhoneNumberField </summary>
        public const string MobilePhoneNumberField = "MobilePhoneNumber";

        /// <summary> The UseExtendedGrantTimeField </summary>
        public const string UseExtendedGrantTimeField = "UseExtendedGrantTime";

        /// <summary> The ValidateEscortRulesField </summary>
        public const string ValidateEscortRulesField = "ValidateEscortRules";

        /// <summary> The VisitDateField </summary>
        public const string VisitDateField = "VisitDate";
        /// <summary>
        /// Constructor
        /// </summary>
        public VisitorEntityFields()
        { }

    }
}
