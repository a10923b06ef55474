/*
 * Command kinds, with None as the default value, covering creation, state, hold, priority, links,
 * comments, description, external id, type, location, ownership, notes and procedure answers.
 */
namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    public enum MCCommandType
    {
        None,
        TriggerIncident,
        ChangeState,
        PlaceOnHold,
        ChangePriority,
        LinkIncidents,
        UnlinkIncidents,
        AddComment,
        ChangeComment,
        DeleteComment,
        ChangeDescription,
        ChangeExternalId,
        ChangeIncidentType,
        ChangeLocation,
        ClearLocation,
        TakeOwnership,
        ReleaseOwnership,
        AddNote,
        AnswerProcedureStep
    }
}
