namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interface for the Rest Server Admin.
    /// </summary>
    public interface IServerAdmin : IFieldObject
    {
        /// <summary>
        /// Gets the value of the Server Certificate string.
        /// </summary>
        string CertificateThumbprint { get; }

        /// <summary>
        /// Gets the value of Server HTTP port number.
        /// </summary>
        int HttpPort { get; }

        /// <summary>
        /// Gets the value of Server HTTPS port number.
        /// </summary>
        int HttpsPort { get; }

        /// <summary>
        /// Gets the value of the ConfigurationUnitID holding the SecurityCenterServer.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is main server.
        /// </summary>
        bool MainServer { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the Server Instance is running.
        /// </summary>
        bool Running { get; set; }

        /// <summary>
        /// Gets the value of server name.
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Gets or sets the value for server signalR disconnect timeout in second.
        /// </summary>
        int SignalRDisconnectTimeout { get; set; }

        /// <summary>
        /// Gets or sets the value for server signalR keep alive on minutes.
        /// </summary>
        int SignalRKeepAlive { get; set; }

        /// <summary>
        /// Gets the value of Product Version string.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Returns a task of IRestResponse confirming the creation of a folder using domain access with POST method CreateDirectory.
        /// </summary>
        /// <param name="remoteDirectory">Sub-Path of the folder to be created.</param>
        /// <returns>A Task of IRestResponse.</returns>
        Task<IRestResponse> CreateDirectoryAsync(string remoteDirectory);

        /// <summary>
        /// Returns a task of a bool indicating whether a folders exists or not using GET method DoesDirectoryExist.
        /// </summary>
        /// <param name="remoteDirectory">Folder sub path.</param>
        /// <returns>A Task of bool.</returns>
        Task<bool> DoesDirectoryExistAsync(string remoteDirectory);

        /// <summary>
        /// Returns a task of a bool indicating whether a folders exists or not using SMB sharing.
        /// </summary>
        /// <param name="remoteFile">File sub path.</param>
        /// <returns>A Task of bool.</returns>
        Task<bool> DoesFileExistAsync(string remoteFile);

        /// <summary>
        /// Method that returns the available certificates.
        /// </summary>
        /// <returns>A Task of ObservableCollection of Certificates./>.</returns>
        Task<ObservableCollection<ICertificate>> GetAvailableCertificatesAsync();

        /// <summary>
        /// Returns a task of List of strings representing the list of files in a remote folder using SMB sharing.
        /// </summary>
        /// <param name="remoteFolder">The remote folder that needs to be queried sub-path.</param>
        /// <returns>A Task of List of Strings.</returns>
        Task<List<string>> GetFilesAsync(string remoteFolder);
    }
}
