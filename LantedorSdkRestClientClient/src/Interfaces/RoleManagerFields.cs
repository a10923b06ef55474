namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The RoleManagerFields
    /// </summary>
    public class RoleManagerFields : EntityFields
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RoleManagerFields()
        { }

    }
}
