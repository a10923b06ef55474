/*
 * Three logon states used by ILogonService.State: logged off, logging on and logged on.
 */
namespace Lantedor.Mobile.Interfaces.Services
{
    public enum LogonServiceState
    {
        LogedOff,
        LoggingOn,
        LoggedOn
    }
}
