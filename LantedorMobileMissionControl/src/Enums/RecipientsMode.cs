/*
 * Recipient modes: none, everyone, specific recipients, or supervisors.
 */
namespace Lantedor.Mobile.MissionControl.Enums
{
    public enum RecipientsMode
    {
        None,
        Everyone,
        Specific,
        Supervisors
    }
}
