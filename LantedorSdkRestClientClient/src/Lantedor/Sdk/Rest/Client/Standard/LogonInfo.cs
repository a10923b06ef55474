namespace Lantedor.Sdk.Rest.Client.Standard.Connection
{
    /// <summary>The server to log on to and how the user is authenticated.</summary>
    public abstract class LogonInfo
    {
        protected LogonInfo(string directory)
        {
            Directory = directory;
        }

        /// <summary>The server's address: its URL, or its host name (https is then used).</summary>
        public string Directory { get; }

        /// <summary>The value of the Authorization header sent with every call.</summary>
        public abstract string AuthorizationHeader { get; }
    }

    /// <summary>Logs on with a user name and a password.</summary>
    public class BasicLogonInfo : LogonInfo
    {
        public BasicLogonInfo(string directory, string username, string password)
            : base(directory)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }

        public string Password { get; }

        public override string AuthorizationHeader => Lantedor.Sdk.Rest.Client.Connection.RestConnection.BuildBasicAuthorizationHeader(Username, Password);
    }

    /// <summary>Logs on with a token the server gave.</summary>
    public class TokenLogonInfo : LogonInfo
    {
        public TokenLogonInfo(string directory, string token)
            : base(directory)
        {
            Token = token;
        }

        public string Token { get; }

        public override string AuthorizationHeader => Lantedor.Sdk.Rest.Client.Connection.RestConnection.BuildTokenAuthorizationHeader(Token);
    }
}
