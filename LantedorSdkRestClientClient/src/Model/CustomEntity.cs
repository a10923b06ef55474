/*
 * Models an entity of the "CustomEntities" kind and reaches its related data through the Entity
 * relation helpers. Properties read and write through GetField/SetField. The four async methods
 * return the helper's task directly without awaiting, so callers observe any base-class failure
 * themselves. Infos and States come back as nested FieldObject types whose entries are keyed "0"
 * and "1".
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("CustomEntities", typeof(ICustomEntity), typeof(CustomEntity))]
    public class CustomEntity : Entity, ICustomEntity
    {
        [Field("CustomEntityTypeDescriptorId")]
        public Guid CustomEntityTypeDescriptorId
        {
            // The accessors pass no key, so the Field attribute above is the only place the name
            // "CustomEntityTypeDescriptorId" appears in this class.
            get => GetField<Guid>();
            set => SetField(value);
        }

        public CustomEntity() : base("CustomEntities")
        {
        }

        public CustomEntity(IEntity source) : base(source)
        {
        }
        public Task<ICustomInfo> GetInfosAsync()
        {
            return GetDataRelationAsync<CustomInfo, ICustomInfo>("Infos", true);
        }

        public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            // nameof(Id) yields the string "Id" at compile time, so the relation key follows the
            // property if it is renamed; the optional filter may be null.
            return GetGuidRelationAsync("Members", nameof(Id), false, query);
        }

        public Task<ICustomState> GetStatesAsync()
        {
            return GetDataRelationAsync<CustomState, ICustomState>("States", true);
        }

        public Task<ICustomEntityTypeDescriptor> GetTypeDescriptorAsync()
        {
            // Unlike Infos and States, this relation passes false and deserializes into the
            // descriptor type nested in CustomEntitiesManager, exposed as
            // ICustomEntityTypeDescriptor.
            return GetDataRelationAsync<CustomEntitiesManager.CustomEntityTypeDescriptor, ICustomEntityTypeDescriptor>("TypeDescriptor", false);
        }

        public class CustomState : FieldObject, ICustomState
        {
            /// <summary>
            /// Keys are positional names rather than property names: State0 maps to entry "0" and
            /// State1 to entry "1", and CustomInfo below follows the same scheme.
            /// </summary>
            [Field("0")]
            public string State0
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("1")]
            public string State1
            {
                get => GetField();
                set => SetField(value);
            }

            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
            }
        }

        public class CustomInfo : FieldObject, ICustomInfo
        {
            [Field("0")]
            public string Info0
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("1")]
            public string Info1
            {
                get => GetField();
                set => SetField(value);
            }

            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
            }
        }
    }
}
