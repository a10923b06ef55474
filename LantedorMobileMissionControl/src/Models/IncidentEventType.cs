
namespace Lantedor.Mobile.MissionControl.Models
{
    /// <summary>
    /// Numeric values must match the server's event codes, so never renumber them.
    /// </summary>
    public enum IncidentEventType : int
    {
        /// Incident state has changed
        StateChanged = 1,
        /// Incident recipients has been altered
        RecipientsAltered = 2,
        /// Incident has been created
        Created = 3,
        /// Incident priority has been changed
        PriorityChanged = 4,
        /// Incident has been linked
        Linked = 5,
        /// Incident has been unlinked
        Unlinked = 6,
        /// Incident comment has been added
        CommentAdded = 7,
        /// Incident comment has been changed
        CommentChanged = 8,
        /// Incident comment has been deleted
        CommentDeleted = 9,
        /// Incident location has been changed
        LocationChanged = 10,
        /// Incident description has been changed
        DescriptionChanged = 11,
        /// Incident external Id has been changed
        ExternalIdChanged = 12,
        /// Incident type has been changed
        IncidentTypeChanged = 13,
        /// Incident ownership has been changed
        OwnershipChanged = 14,
        /// Incident location has been cleared
        LocationCleared = 15,
        /// Incident note has been added
        NoteAdded = 16,
        /// Incident procedure step answered
        ProcedureStepAnswered = 17,
        /// <summary>
        /// Keeps the event stream alive and carries no incident change; keep it far from real event
        /// codes.
        /// </summary>
        KeepAlive = 1000
    }
}
