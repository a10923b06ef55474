namespace Lantedor.Workspace.RestWrappers.Enumerations
{
    /// <summary>
    /// The alarm state of an intrusion area or device, as the server names it.
    /// </summary>
    public enum AlarmStateId
    {
        NotInAlarm,
        Normal,
        Active,
        Alarm,
        Trouble,
        Verified,
        Unverified,
        Reset,
        AuxInput1,
        AuxInput2,
        AuxInput3,
        Silenced
    }

    /// <summary>
    /// The arming state of an intrusion area.
    /// </summary>
    public enum ArmingStateId
    {
        Disarmed,
        Arming,
        Disarming,
        FullyArmed,
        PartiallyArmed,
        Partial,
        Mixed,
        AlarmState
    }

    /// <summary>
    /// The state of an intrusion input.
    /// </summary>
    public enum InputStateId
    {
        Normal,
        Active,
        Idle,
        Trouble,
        LineCut,
        PhysicalFault,
        TamperOpen
    }

    /// <summary>
    /// Whether an intrusion input is bypassed.
    /// </summary>
    public enum BypassStateId
    {
        NotBypassed,
        Bypass,
        Bypassed
    }

    /// <summary>
    /// The state of an output.
    /// </summary>
    public enum OutputStateId
    {
        Off,
        On
    }
}
