using Lantedor.Sdk.Rest.Client.Attributes;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAccessManagerRoleEntity
    /// </summary>
    public interface IAccessManagerRoleEntity : IRoleEntity, IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether [activate global anti passback].
        /// </summary>
        [Field("ActivateGlobalAntiPassback")]
        bool ActivateGlobalAntiPassback
        {
            // Each Field attribute string matches its property name, and a rename must update
            // both.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [activate peer to peer].
        /// </summary>
        [Field("ActivatePeerToPeer")]
        bool ActivatePeerToPeer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [keep history].
        /// </summary>
        [Field("KeepHistory")]
        bool KeepHistory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the log retention days.
        /// </summary>
        [Field("LogRetentionDays")]
        int LogRetentionDays
        {
            // LogRetentionDays is a plain int, so nothing at the type level prevents a zero or
            // negative value.
            get;
            set;
        }

        /// <summary>
        /// Gets the extensions asynchronous.
        /// </summary>
        /// <returns>Task&lt;ObservableCollection&lt;IAccessControlExtension&gt;&gt;</returns>
        Task<ObservableCollection<IAccessControlExtension>> GetExtensionsAsync();
    }
}
