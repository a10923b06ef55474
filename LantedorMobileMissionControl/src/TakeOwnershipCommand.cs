/*
 * An incident command tagged TakeOwnership, carrying the incident id through the
 * SpecificIncidentCommand constructor.
 */
using System;

using Lantedor.Mobile.MissionControl.Models.Commands;

public class TakeOwnershipCommand : SpecificIncidentCommand
{
    public override MCCommandType Type => MCCommandType.TakeOwnership;

    public TakeOwnershipCommand(Guid incidentId): base(incidentId)
    {
    }
}
