/*
 * Extends the role entity with media router settings, namely an RTSP port, a starting multicast
 * address string and port, and a secure communication flag. An async getter returns the router's
 * redirectors.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMediaRouterRoleEntity : IRoleEntity
    {
        #region Properties 
        [Field("RtspPort")]
        int RtspPort { get; set; }

        [Field("StartMulticastAddress")]
        string StartMulticastAddress { get; set; }

        [Field("StartMulticastPort")]
        int StartMulticastPort { get; set; }

        [Field("UseSecureCommunication")]
        bool UseSecureCommunication { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// GetRedirectorsAsync takes no filter or token and returns IRedirector items.
        /// </summary>
        Task<ObservableCollection<IRedirector>> GetRedirectorsAsync();
        #endregion
    }
}
