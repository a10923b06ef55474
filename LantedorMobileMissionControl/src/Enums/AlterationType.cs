/*
 * Kinds of alteration, including dispatch, forward, transfer, escalation, notification and
 * removal.
 */
namespace Lantedor.Mobile.MissionControl.Enums
{
    public enum AlterationType
    {
        Alteration,
        Dispatch,
        Forward,
        Transfer,
        AutoDispatch,
        Escalated,
        Notified,
        Removed
    }
}
