/*
 * Settings for creating a database: the server, the database name, credentials, the data and log
 * folders, and whether to overwrite.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDatabaseCreateInfo : IFieldObject
    {
        bool Overwrite { get; set; }
        string Folder { get; set; }
        string LogFolder { get; set; }
        string Database { get; set; }
        string Server { get; set; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
