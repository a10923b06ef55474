namespace Lantedor.Mobile.MissionControl.Services
{
    /// <summary>
    /// Checks the signed-on user's privileges one after the other.
    /// </summary>
    public interface IPrivilegeService
    {
        /// <summary>
        /// This service when the user holds the privilege, null when not; a chain of checks is
        /// null as soon as one privilege is missing.
        /// </summary>
        IPrivilegeService WithHasPrivileges(int privilege);
    }
}
