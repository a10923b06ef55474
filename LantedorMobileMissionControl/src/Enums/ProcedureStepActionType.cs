/*
 * Actions on a procedure step, with system variants of complete and previous.
 */
namespace Lantedor.Mobile.MissionControl.Enums
{
    public enum ProcedureStepActionType
    {
        Complete,
        Skip,
        Reset,
        Previous,
        Resume,
        SystemComplete,
        SystemPrevious,
    }
}
