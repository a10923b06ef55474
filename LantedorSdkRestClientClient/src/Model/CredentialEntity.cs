/*
 * Exposes a credential as a typed entity, with each property bound by its Field attribute to one
 * named field that is read and written through the Entity base class. Most fields carry
 * FieldValidFlags with ValidFlags.Load, CredentialType carries ValidFlags.Creation, and
 * CardNumber, Facility, Format and KeyPad carry no flag. The parameterless constructor passes
 * "Credentials", the same name the EntityType attribute registers.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Credentials", typeof(ICredentialEntity), typeof(CredentialEntity))]
    public class CredentialEntity : Entity, ICredentialEntity
    {
        #region Public properties

        [Field("AccessStatus"), FieldValidFlags(ValidFlags.Load)]
        public string AccessStatus
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("ActivationDate"), FieldValidFlags(ValidFlags.Load)]
        public DateTime ActivationDate
        {
            // DateTime and Guid fields use the generic GetField<T> so the value comes back already
            // typed; string fields use the non-generic overload.
            get => GetField<DateTime>();
            set => SetField(value);
        }

        [Field("BadgeTemplate"), FieldValidFlags(ValidFlags.Load)]
        public Guid BadgeTemplate
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("Cardholder"), FieldValidFlags(ValidFlags.Load)]
        public Guid Cardholder
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("CardNumber")]
        public long CardNumber
        {
            get => GetField<long>();
            set => SetField(value);
        }

        [Field("CredentialCode"), FieldValidFlags(ValidFlags.Load)]
        public string CredentialCode
        {
            // CredentialCode has only a getter, so code holding this class can read it but has no
            // property through which to assign it.
            get => GetField();
        }

        /// <summary>
        /// CredentialType is the only field here flagged ValidFlags.Creation instead of Load, yet
        /// it is read and written like the other string fields.
        /// </summary>
        [Field("CredentialType"), FieldValidFlags(ValidFlags.Creation)]
        public string CredentialType
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("ExpirationDate"), FieldValidFlags(ValidFlags.Load)]
        public DateTime ExpirationDate
        {
            get => GetField<DateTime>();
            set => SetField(value);
        }

        [Field("ExpirationDuration"), FieldValidFlags(ValidFlags.Load)]
        public int ExpirationDuration
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("ExpirationMode"), FieldValidFlags(ValidFlags.Load)]
        public string ExpirationMode
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("Facility")]
        public long Facility
        {
            get => GetField<long>();
            set => SetField(value);
        }

        [Field("Format")]
        public Guid Format
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("FormatFriendlyName"), FieldValidFlags(ValidFlags.Load)]
        public string FormatFriendlyName
        {
            // FormatFriendlyName, like CredentialCode, exposes no setter, unlike the Format Guid
            // it sits beside.
            get => GetField();
        }

        [Field("KeyPad")]
        public int KeyPad
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("UniqueId"), FieldValidFlags(ValidFlags.Load)]
        public string UniqueId
        {
            get => GetField();
            set => SetField(value);
        }

        #endregion

        public CredentialEntity() : base("Credentials") { }

        /// <summary>
        /// The copy constructor hands the source entity straight to the base class, which decides
        /// how its fields are taken over.
        /// </summary>
        public CredentialEntity(IEntity source) : base(source) { }
    }
}
