using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The "IntrusionUnits" name must match the one passed to the base in the parameterless
    /// constructor.
    /// </summary>
    [EntityType("IntrusionUnits", typeof(IIntrusionUnitEntity), typeof(IntrusionUnitEntity))]
    public class IntrusionUnitEntity : UnitEntity, IIntrusionUnitEntity
    {
        #region Properties
        /// <summary>
        /// Indicates whether an AC failure happened on the intrusion unit.
        /// </summary>
        [Field("ACFailure")]
        [FieldValidFlags((uint) Flags.ShortCutInfo)]
        public bool ACFailure
        {
            // The server reports AC, battery and tamper faults as separate flags, so more than one
            // can be true at once.
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Indicates whether a battery failure happened on the intrusion unit.
        /// </summary>
        [Field("BatteryFailure")]
        [FieldValidFlags((uint) Flags.ShortCutInfo)]
        public bool BatteryFailure
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets the capabilities.
        /// </summary>
        [Field("Capabilities")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public string Capabilities => GetField();

        /// <summary>
        /// Gets or sets a value indicating whether the detection logs are cleared after download.
        /// </summary>
        [Field("ClearLogsAfterDownload")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public bool ClearLogsAfterDownload
        {
            // When true, the unit's detection logs are cleared once they have been downloaded.
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the TCP port used for commands.
        /// </summary>
        [Field("CommandPort")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public int CommandPort
        {
            // Stored as an int with no range check; a valid TCP port is 0 to 65535.
            get => GetField<int>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the intrusion unit id.
        /// </summary>
        [Field("IntrusionUnitId")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public string IntrusionUnitId
        {
            // A string ID owned by the unit itself, separate from the entity's Guid identity.
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is activated.
        /// </summary>
        [Field("IsActivated")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public bool IsActivated
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the serial port.
        /// </summary>
        [Field("SerialPort")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public string SerialPort
        {
            // A port name given as text, used alongside CommandPort.
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Indicates whether a tamper event happened on the intrusion unit.
        /// </summary>
        [Field("Tamper")]
        [FieldValidFlags((uint) Flags.ShortCutInfo)]
        public bool Tamper
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        #endregion
        #region Constructor & Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="IntrusionUnitEntity"/> class.
        /// </summary>
        public IntrusionUnitEntity() : base("IntrusionUnits")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntrusionUnitEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public IntrusionUnitEntity(IEntity source) : base(source)
        {
        }
        #endregion
        #region Public interface
        /// <summary>
        /// Realize a get asynchronous operation on 'IntrusionAreas' relation.
        /// </summary>
        /// <param name="query">Filter, sorting, paging, etc... to apply to the query.</param>
        /// <returns>An asynchronous operation, see System.Threading.Tasks.Task{T}.</returns>
        [FieldValidFlags((uint)Flags.ThemeId)]
        public Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetIntrusionAreasAsync(IQueryFilter query = null)
        {
            // Returns the areas whose Guid "Id" is linked to this unit; a null query returns the
            // relation with no filter.
            return GetGuidRelationAsync("IntrusionAreas", "Id", false, query);
        }
        #endregion
    }
}
