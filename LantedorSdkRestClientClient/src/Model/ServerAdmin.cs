namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    using Attributes;
    using Connection;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Helpers;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Net;
    using System.Threading.Tasks;

    /// <summary>
    /// API for basic server administration.
    /// </summary>
    public class ServerAdmin : RestObject, IServerAdmin
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerAdmin"/> class.
        /// </summary>
        public ServerAdmin() : base("v2/ServerAdmin") { }

        /// <summary>
        /// Gets the server GUID.
        /// </summary>
        public Guid Id
        {
            // The key is the plain property name, while the other settings below use prefixed keys
            // such as LantedorServer_General_Name; changing either form breaks the lookup against
            // the server's field names.
            get { return GetField<Guid>(nameof(Id)); }
        }

        /// <summary>
        /// Gets the server name.
        /// </summary>
        public string ServerName
        {
            get { return GetField("LantedorServer_General_Name"); }
        }

        /// <summary>
        /// Gets the server version.
        /// </summary>
        public string Version
        {
            get { return GetField("LantedorServer_General_Version"); }
        }

        /// <summary>
        /// Gets a boolean indicating if this server is the main server.
        /// </summary>
        public bool MainServer
        {
            get { return GetField<bool>("LantedorServer_General_IsMainServer"); }
        }

        /// <summary>
        /// Gets the Http port.
        /// </summary>
        public int HttpPort
        {
            get { return GetField<int>("LantedorServer_Authentication_HttpPort"); }
        }

        /// <summary>
        /// Gets the Https port.
        /// </summary>
        public int HttpsPort
        {
            get { return GetField<int>("LantedorServer_Authentication_HttpsPort"); }
        }

        /// <summary>
        /// Gets the server certificate thumbprint.
        /// </summary>
        public string CertificateThumbprint
        {
            get { return GetField("LantedorServer_General_CertificateThumbprint"); }
        }

        /// <summary>
        /// Gets or sets a Boolean indicating if the directory of the server is running.
        /// </summary>
        public bool Running
        {
            // Running is settable, unlike the general settings above; the value set here is what
            // the server's directory gets.
            get { return GetField<bool>("Directory_General_Running"); }
            set { SetField("Directory_General_Running", value); }
        }

        /// <summary>
        /// Gets or sets the time during which a 'singalR' connection can be maintained while network connection is lost.
        /// </summary>
        public int SignalRDisconnectTimeout
        {
            // Both SignalR values are plain integers with no unit or range check here, so any int
            // is passed through to the server as given.
            get { return GetField<int>("RestService_SignalRDisconnectTimeout"); }
            set { SetField("RestService_SignalRDisconnectTimeout", value); }
        }

        /// <summary>
        /// Gets or sets the maximum duration of a 'SignalR' connection safe from disruptions such as firewall timeouts.
        /// </summary>
        public int SignalRKeepAlive
        {
            get { return GetField<int>("RestService_SignalRKeepAlive"); }
            set { SetField("RestService_SignalRKeepAlive", value); }
        }

        /// <summary>
        /// Gets a value indicating whether relations can be executed on this object.
        /// </summary>
        public override bool CanExecuteRelations => true;

        /// <summary>
        /// Retrieves collection of all the available certificates.
        /// </summary>
        /// <returns>
        /// A <see cref="Task{TResult}" /> representing the result of the asynchronous operation.
        /// </returns>
        public Task<ObservableCollection<ICertificate>> GetAvailableCertificatesAsync()
        {
            // The relation key is lower case, unlike the mixed-case keys used by the file and
            // directory calls below. Certificates are keyed by Thumbprint, so two entries with the
            // same thumbprint share a key.
            return GetFieldObjectRelationAsync<Certificate,ICertificate>("lantedorserver_general_availablecertificates", nameof(ICertificate.Thumbprint), false, true);
        }

        /// <summary>
        /// Gets the available file paths from the specified remote directory.
        /// </summary>
        /// <param name="remoteFolder">Path to the remote directory.</param>
        /// <returns>Collection of the available file paths within the specified directory.</returns>
        public async Task<List<string>> GetFilesAsync(string remoteFolder)
        {
            // The folder is URL-encoded before going into the query string.
            // Characters such as spaces, '#', '+' and '&' are escaped, so they do not split or
            // cut the query.
            var folder = System.Web.HttpUtility.UrlEncode(remoteFolder);
            var response = await ExecuteRequestAsync($"lantedorserver_general_files?Parent={folder}", "GET");
            // This expects the body to be a JSON array of strings; a body of any other shape fails
            // while converting rather than returning an empty list.
            return response.GetArray().ToObject<List<string>>();
        }

        /// <summary>
        /// Checks if the file exists at the specified path.
        /// </summary>
        /// <param name="remoteFile">Path to the file.</param>
        /// <returns>True if the file exists. False otherwise.</returns>
        public Task<bool> DoesFileExistAsync(string remoteFile)
        {
            // Any status other than 200 OK is read as "does not exist", so a server error and a
            // missing file give the same false.
            Task<bool> OnResponse(IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonFile = JObject.Parse(response.Body);
                    // The server reports the result under the lower-case key "exist". If the token
                    // is missing, the cast to bool on the next line throws instead of returning
                    // false.
                    var exists = jsonFile.SelectBoolToken("exist");
                    return Task.FromResult((bool)exists);
                }
                return Task.FromResult(false);
            }

            // The path goes in a POST body under "File", so unlike GetFilesAsync it is not encoded
            // here.
            var data = new JObject
            {
                { "File", remoteFile }
            };

            return ExecuteRequestTransactionAsync<bool>("LantedorServer_General_FileExists", "POST", data, OnResponse);
        }

        /// <summary>
        /// Checks if the directory exists at the specified path.
        /// </summary>
        /// <param name="remoteDirectory">Path to the directory.</param>
        /// <returns>True if the directory exists. False otherwise.</returns>
        public Task<bool> DoesDirectoryExistAsync(string remoteDirectory)
        {
            // As with files, any status other than 200 OK gives false, including failures that
            // have nothing to do with whether the directory exists.
            Task<bool> OnResponse(IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonDirectory = JObject.Parse(response.Body);
                    var exists = jsonDirectory.SelectBoolToken("exist");
                    return Task.FromResult((bool)exists);
                }
                return Task.FromResult(false);
            }

            // The key "Directory" is the same one CreateDirectoryAsync sends, but the two calls go
            // to different endpoints.
            var data = new JObject
            {
                { "Directory", remoteDirectory }
            };

            return ExecuteRequestTransactionAsync<bool>("LantedorServer_General_DirectoryExists", "POST", data, OnResponse);
        }

        /// <summary>
        /// Creates the directory at the specified path.
        /// </summary>
        /// <param name="remoteDirectory">Path to the directory.</param>
        /// <returns>HTTP response.</returns>
        public Task<IRestResponse> CreateDirectoryAsync(string remoteDirectory)
        {
            var data = new JObject
            {
                { "Directory", remoteDirectory }
            };

            // The raw response is returned unread, so the caller has to check the status to know
            // whether the folder was created.
            return ExecuteRequestTransactionAsync("LantedorServer_General_Directories", "POST", data);
        }

        /// <summary>
        /// Class representing a certificate.
        /// </summary>
        public class Certificate : FieldObject, ICertificate
        {
            /// <summary>
            /// Thumbprint of the certificate.
            /// </summary>
            public string Thumbprint
            {
                get { return GetField(nameof(Thumbprint)); }
                set { SetField(nameof(Thumbprint), value); }
            }

            /// <summary>
            /// Friendly name of the certificate.
            /// </summary>
            public string FriendlyName
            {
                get { return GetField(nameof(FriendlyName)); }
                set { SetField(nameof(FriendlyName), value); }
            }

            /// <summary>
            /// Entity with which the certificate is associated.
            /// </summary>
            public string IssuedTo
            {
                get { return GetField(nameof(IssuedTo)); }
                set { SetField(nameof(IssuedTo), value); }
            }

            /// <summary>
            /// Issuer of the certificate.
            /// </summary>
            public string IssuedBy
            {
                get { return GetField(nameof(IssuedBy)); }
                set { SetField(nameof(IssuedBy), value); }
            }

            /// <summary>
            /// Date on which the certificate is valid from.
            /// </summary>
            public DateTime ValidFrom
            {
                // DateTime fields are converted by the field layer; a missing value comes back as
                // whatever GetField gives for an absent DateTime.
                get { return GetField<DateTime>(nameof(ValidFrom)); }
                set { SetField(nameof(ValidFrom), value); }
            }

            /// <summary>
            /// Date on which the certificate is valid to.
            /// </summary>
            public DateTime ValidTo
            {
                get { return GetField<DateTime>(nameof(ValidTo)); }
                set { SetField(nameof(ValidTo), value); }
            }

            /// <summary>
            /// Raw data of the certificate.
            /// </summary>
            public string RawData
            {
                get { return GetField(nameof(RawData)); }
                set { SetField(nameof(RawData), value); }
            }
        }
    }
}
