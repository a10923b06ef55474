/*
 * Kinds of incident activity: comment edits, creation, state, ownership, priority, description,
 * notes, procedure answers and recipient changes.
 */
namespace Lantedor.Mobile.MissionControl.Enums
{
    public enum ActivityType
    {
        CommentAdded,
        CommentChanged,
        CommentDeleted,
        IncidentCreated,
        StateChanged,
        OwnershipChanged,
        PriorityChanged,
        DescriptionChanged,
        NoteAdded,
        ProcedureStepAnswered,
        ReceipientsAltered,
    }
}
