/*
 * An incident command tagged ReleaseOwnership, carrying the incident id through the
 * SpecificIncidentCommand constructor.
 */
using System;

using Lantedor.Mobile.MissionControl.Models.Commands;

public class ReleaseOwnershipCommand : SpecificIncidentCommand
{
    public override MCCommandType Type => MCCommandType.ReleaseOwnership;

    public ReleaseOwnershipCommand(Guid incidentId): base(incidentId)
    {
    }
}
