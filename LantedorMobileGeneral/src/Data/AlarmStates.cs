namespace Lantedor.Mobile.General.Data
{
    /// <summary>
    /// The states an alarm instance reports, by the names the server gives them.
    /// </summary>
    public enum AlarmStates
    {
        Active,
        Acked,
        AcknowledgeRequired,
        SourceConditionInvestigating
    }
}
