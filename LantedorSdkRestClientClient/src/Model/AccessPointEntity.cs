using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Maps the "AccessPoints" entity type to this class and its interface.
    /// </summary>
    [EntityType("AccessPoints", typeof(IAccessPointEntity), typeof(AccessPointEntity))]
    public class AccessPointEntity : Entity, IAccessPointEntity
    {

        /// <summary>
        /// Gets the Access point side.
        /// Valid values are:
        ///  Entry
        ///  Exit
        /// Valid flags are:
        ///  ArchiverLocalConfig
        /// </summary>
        [Field("AccessPointSide")]
        [FieldValidFlags(2)]
        public string AccessPointSide
        {
            // This is read-only. Side and type come from the server and cannot be set here.
            get { return GetField("AccessPointSide"); }
        }

        /// <summary>
        /// Gets the Access point type.
        /// Valid values are:
        ///  Any
        ///  Door
        ///  Elevator
        ///  FloorSelector
        /// </summary>

        [Field("AccessPointType")]
        public string AccessPointType
        {
            get { return GetField("AccessPointType"); }
        }


        /// <summary>
        /// Gets or sets the access poinnt state
        /// Valid values are:
        ///  Exit
        ///  Installed
        ///  Neither
        /// Valid flags are:
        ///  ArchiverLocalConfig
        /// </summary>
        [Field("DeviceState")]
        [FieldValidFlags(2)]
        public string DeviceState
        {
            get { return GetField("DeviceState"); }
            set { SetField(value, "DeviceState");}
        }

        /// <summary>
        /// Reads the parent of the access point (Door, Unit, etc...)
        /// </summary>
        [Field("Parent")]
        [FieldValidFlags(8)]
        public Guid Parent
        {
            // This is read-only and holds the Guid of the owning entity.
            get { return GetField<Guid>("Parent"); }
        }

        /// <summary>
        /// Gests or sets whether the two man rule is enabled.
        /// Valid flags are:
        ///  ArchiverLocalConfig
        /// </summary>
        [Field("TwoManRuleEnabled")]
        [FieldValidFlags(2)]
        public bool TwoManRuleEnabled
        {
            get { return GetField<bool>("TwoManRuleEnabled"); }
            set { SetField(value, "TwoManRuleEnabled"); }
        }

        /// <summary>
        /// Constructor for the EntityType AccessPoint 
        /// </summary>
        public AccessPointEntity() : base("AccessPoints")
        {
        }

        #region Relations

        /// <summary>
        /// Reads the cameras linked to the access point.
        /// Valid flags are:
        ///  ArchiverLocalConfig
        /// </summary>
        /// <returns>The camera entities.</returns>
        /// <param name="query">Query filter</param>
        [FieldValidFlags(2)]
        public Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null)
        {
            // The relation is read with false as the third argument, like interface modules and
            // unlike doors and elevators.
            return this.GetGuidRelationAsync("Cameras", "Id", false, query);
        }

        #endregion


        /// <summary>
        /// Builds the access point from an existing source entity, as the base class does.
        /// </summary>
        public AccessPointEntity(IEntity source) : base(source)
        {
        }
    }
}
