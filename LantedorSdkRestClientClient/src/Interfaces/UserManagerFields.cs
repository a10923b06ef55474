namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The UserManagerFields
    /// </summary>
    public class UserManagerFields : PrivilegedEntityFields
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UserManagerFields()
        { }

    }
}
