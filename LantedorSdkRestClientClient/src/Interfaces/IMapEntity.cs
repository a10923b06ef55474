/*
 * Describes a map entity whose provider, version and geo-localization are settable. Its area, zoom
 * limit, server URIs, status and thumbnail are read-only fields. Async getters fetch its default
 * view, geo reference, layers, map objects, specific map configurations and view presets.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMapEntity : IEntity
    {
        #region Properties 
        [Field("AssociatedArea")]
        Guid AssociatedArea { get; }

        [Field("GeoLocalized")]
        bool GeoLocalized { get; set; }

        [Field("MaxZoom")]
        int MaxZoom { get; }

        [Field("ProviderId")]
        Guid ProviderId { get; set; }

        /// <summary>
        /// Only the property is read-only; the IList&lt;string&gt; type itself does not forbid
        /// adding or removing items.
        /// </summary>
        [Field("ServerUris")]
        IList<string> ServerUris { get; }

        [Field("Status")]
        string Status { get; }

        [Field("ThumbnailId")]
        Guid ThumbnailId { get; }

        [Field("Version")]
        Guid Version { get; set; }
        #endregion
        #region Methods 
        Task<IDefaultView> GetDefaultViewAsync();

        Task<IGeoReference> GetGeoReferenceAsync();

        Task<ObservableCollection<IVisibleLayer>> GetLayersAsync();

        [FieldValidFlags(1 << 2)]
        Task<ObservableCollection<IMapObject>> GetMapObjectsAsync();

        Task<ObservableCollection<ICustomSpecificMapConfiguration>> GetSpecificMapsConfigurationsAsync();

        Task<ObservableCollection<IDefaultView>> GetViewAreaPresetsAsync();

        /// <summary>
        /// This overload shares the flag 1 &lt;&lt; 2 with the parameterless one. A call with no
        /// arguments binds to the parameterless overload, so reaching this one needs a user Guid or
        /// an explicit null.
        /// </summary>
        [FieldValidFlags(1 << 2)]
        Task<ObservableCollection<IMapObject>> GetMapObjectsAsync(Guid? user = null);
        #endregion
    }
}
