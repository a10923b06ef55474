using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.RestWrappers.Enumerations;

namespace Lantedor.Workspace.RestWrappers.Entities
{
    /// <summary>
    /// An intrusion area with its states read as enumerations.
    /// </summary>
    public sealed class IntrusionAreaEntityWrapper : IntrusionAreaEntity
    {
        public IntrusionAreaEntityWrapper(IIntrusionAreaEntity entity) : base((IEntity)entity)
        {
        }

        public AlarmStateId AlarmStateId => StateIds.Parse<AlarmStateId>(AlarmState);

        public ArmingStateId ArmingStateId => StateIds.Parse<ArmingStateId>(ArmingState);

        public bool IsInAlarm => AlarmStateId != AlarmStateId.NotInAlarm;

        /// <summary>
        /// The area's alarm goes on, its sounders silenced.
        /// </summary>
        public bool IsAreaAlarmSilenced => AlarmStateId == AlarmStateId.Silenced;
    }

    /// <summary>
    /// An intrusion input with its states read as enumerations.
    /// </summary>
    public sealed class IntrusionInputDeviceEntityWrapper : IntrusionInputDeviceEntity
    {
        public IntrusionInputDeviceEntityWrapper(IIntrusionInputDeviceEntity entity) : base((IEntity)entity)
        {
        }

        public AlarmStateId AlarmStateId => StateIds.Parse<AlarmStateId>(AlarmState);

        public BypassStateId BypassStateId => StateIds.Parse<BypassStateId>(BypassedState);

        public InputStateId InputStateId => StateIds.Parse<InputStateId>(InputState);
    }

    /// <summary>
    /// An output with the behaviours it can be triggered with.
    /// </summary>
    public sealed class IntrusionOutputDeviceEntityWrapper : OutputDeviceEntity
    {
        public IntrusionOutputDeviceEntityWrapper(IOutputDeviceEntity entity, IEnumerable<OutputBehavior> outputBehaviors) : base((IEntity)entity)
        {
            OutputBehaviors = outputBehaviors == null ? null : new ObservableCollection<OutputBehavior>(outputBehaviors);
        }

        public ObservableCollection<OutputBehavior> OutputBehaviors { get; }

        public OutputStateId OutputStateId => StateIds.Parse<OutputStateId>(OutputState);
    }

    internal static class StateIds
    {
        /// <summary>
        /// The state named by the text; the first state of the enumeration when none is.
        /// </summary>
        public static T Parse<T>(string text) where T : struct, Enum
        {
            return Enum.TryParse(text, true, out T state) ? state : default;
        }
    }
}
