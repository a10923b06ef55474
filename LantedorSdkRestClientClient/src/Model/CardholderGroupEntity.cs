/*
 * Exposes a cardholder group as a typed entity: each property reads or writes one named field
 * through the Entity base class's GetField and SetField, and two async methods fetch related
 * entities through the base GetGuidRelationAsync helper. The parameterless constructor passes the
 * same "CardholderGroups" name that the EntityType attribute registers.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("CardholderGroups", typeof(ICardholderGroupEntity), typeof(CardholderGroupEntity))]
    public class CardholderGroupEntity : Entity, ICardholderGroupEntity
    {
        #region Public properties

        [Field("AccessPermissionLevel")]
        public int AccessPermissionLevel
        {
            // Value-typed fields use the generic GetField<T> form, while string fields such as
            // EmailAddress use the non-generic overload.
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("AntipassbackExemption")]
        public bool AntipassbackExemption
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("AntipassbackExemptionIsInherited")]
        public bool AntipassbackExemptionIsInherited
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("EmailAddress")]
        public string EmailAddress
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("InheritAccessPermissionLevelFromParentGroup")]
        public bool InheritAccessPermissionLevelFromParentGroup
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("IsVisitorGroup")]
        public bool IsVisitorGroup
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        #endregion

        public CardholderGroupEntity() : base("CardholderGroups") { }

        public CardholderGroupEntity(IEntity source) : base(source) { }

        public async Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null)
        {
            // Both relation lookups pass "Id" and forward the optional query unchanged, null
            // included; they differ only in the relation name and in the boolean argument, which
            // is true here and false for Members.
            return await GetGuidRelationAsync("AccessPointRules", "Id", true, query);
        }

        public async Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            return await GetGuidRelationAsync("Members", "Id", false, query);
        }
    }
}
