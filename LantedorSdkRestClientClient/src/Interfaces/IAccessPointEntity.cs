using Lantedor.Sdk.Rest.Client.Attributes;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAccessPointEntity
    /// </summary>
    public interface IAccessPointEntity : IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets the access point side.
        /// </summary>
        [Field("AccessPointSide")]
        [FieldValidFlags(2)]
        string AccessPointSide
        {
            // AccessPointSide, AccessPointType and Parent are get-only here, while the other
            // properties can be set.
            get;
        }

        /// <summary>
        /// Gets the type of the access point.
        /// </summary>
        [Field("AccessPointType")]
        string AccessPointType
        {
            get;
        }

        /// <summary>
        /// Gets or sets the state of the device.
        /// </summary>
        [Field("DeviceState")]
        [FieldValidFlags(2)]
        string DeviceState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        [Field("Parent")]
        [FieldValidFlags(8)]
        Guid Parent
        {
            // Parent carries FieldValidFlags(8), which differs from the 2 on its sibling
            // properties.
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [two man rule enabled].
        /// </summary>
        [Field("TwoManRuleEnabled")]
        [FieldValidFlags(2)]
        bool TwoManRuleEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the cameras asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        [FieldValidFlags(2)]
        Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null);
    }
}
