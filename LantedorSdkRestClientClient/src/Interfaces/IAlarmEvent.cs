using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAlarmEvent
  /// </summary>
  public interface IAlarmEvent : IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the dynamic content.
    /// </summary>
    IDynamicContentInfo DynamicContent
    {
      // DynamicContent is a typed object here, but IAlarmInstance stores it as a string.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the instance identifier.
    /// </summary>
    int InstanceId
    {
      // InstanceId identifies one occurrence of the alarm, and the IAlarmManager calls take it
      // together with the alarm Guid.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the priority.
    /// </summary>
    int Priority
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the propagation level.
    /// </summary>
    int PropagationLevel
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the source condition state.
    /// </summary>
    int SourceConditionState
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the source condition.
    /// </summary>
    string SourceConditionType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger entity.
    /// </summary>
    Guid TriggerEntity
    {
      // TriggerEntity follows the same Guid, Desc and Type triple as the other event references.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger entity desc.
    /// </summary>
    string TriggerEntityDesc
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the trigger entity.
    /// </summary>
    string TriggerEntityType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger event.
    /// </summary>
    string TriggerEvent
    {
      get;
      set;
    }
  }
}
