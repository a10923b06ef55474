/*
 * Models a sequence entity registered under the name "Sequences", whose members are loaded as a
 * relation of field objects. SequenceEntity either passes "Sequences" to the Entity base when
 * created empty or hands an existing IEntity to the base. GetSequenceMembersAsync asks the base to
 * load the "Members" relation as SequenceMember objects, giving "Id" as the key field name. Each
 * SequenceMember property reads and writes the field named in its Field attribute through GetField
 * and SetField, and InitializeAllFields gives every one of those fields a starting value.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The "Sequences" name here matches the one the parameterless constructor passes to the base,
    /// and the attribute pairs the ISequenceEntity interface with this class as its implementation.
    /// </summary>
    [EntityType("Sequences", typeof(ISequenceEntity), typeof(SequenceEntity))]
    public class SequenceEntity : Entity, ISequenceEntity
    {
        public SequenceEntity()
            : base("Sequences")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SequenceEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public SequenceEntity(IEntity source)
            : base(source)
        {
        }
        #region Get Relations
        public Task<ObservableCollection<ISequenceMember>> GetSequenceMembersAsync()
        {
            // Concrete SequenceMember objects are built while the collection is typed by the
            // ISequenceMember interface, and the string "Id" is passed as the key field name.
            return GetFieldObjectRelationAsync<SequenceMember, ISequenceMember>("Members", "Id");
        }
        #endregion

        public class SequenceMember : FieldObject, ISequenceMember
        {
            #region Properties
            [Field("Id")]
            public int Id
            {
                get => GetField<int>();
                set => SetField(value);
            }

            [Field("CameraId")]
            public Guid CameraId
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            [Field("Dwell")]
            public int? Dwell
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("Command")]
            public string Command
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("Auxiliary")]
            public string Auxiliary
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("CommandNumber")]
            public int? CommandNumber
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("AuxiliaryNumber")]
            public int? AuxiliaryNumber
            {
                get => GetField<int?>();
                set => SetField(value);
            }
            #endregion

            #region Methods
            /// <summary>
            /// Initializes all fields.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                SetField(nameof(Id), 0);
                SetField(nameof(CameraId), Guid.Empty);
                // The nullable Dwell, CommandNumber and AuxiliaryNumber fields start at 0 here
                // rather than null.
                SetField(nameof(Dwell), 0);
                SetField(nameof(Command), "");
                SetField(nameof(Auxiliary), "");
                SetField(nameof(CommandNumber), 0);
                SetField(nameof(AuxiliaryNumber), 0);
            }
            #endregion
        }
    }
}
