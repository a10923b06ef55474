/*
 * Choice modes for a procedure: done alone, yes/no, or done list.
 */
namespace Lantedor.Mobile.MissionControl.Enums
{
    public enum ProcedureChoiceMode
    {
        DoneAlone,
        YesNo,
        DoneList
    }
}
