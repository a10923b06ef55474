/*
 * A server and database name, together with the user name and password.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDatabaseInfo : IFieldObject
    {
        string Database { get; set; }
        string Server { get; set; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
