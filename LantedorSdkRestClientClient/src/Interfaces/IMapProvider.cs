/*
 * Describes a map provider as a field object. It holds name, type and provider Guids, URL address
 * and format, projection and mapping type strings, a zoom limit, and flags for licensing, custom,
 * default and inverted coordinates. It also holds authentication fields and a list of IMapServer
 * entries.
 */
using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Map provider class
    /// Contains information about map provider
    /// </summary>
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IMapProvider : IFieldObject
    {
        #region Properties 
        string Name { get; set; }

        Guid Type { get; set; }

        string LicenseKey { get; set; }

        bool SupportLicense { get; set; }

        bool InvertCoordinates { get; set; }

        bool IsCustom { get; set; }

        bool IsDefault { get; set; }

        int MaxZoom { get; set; }

        string Projection { get; set; }

        Guid ProviderId { get; set; }

        string UrlAddress { get; set; }

        string UrlFormat { get; set; }

        bool UseAuthentication { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        /// <summary>
        /// MapServers is a settable IList of IMapServer, each with its own name, URL and
        /// credentials.
        /// </summary>
        IList<IMapServer> MapServers { get; set; }

        string MappingType { get; set; }
        #endregion
    }
}
