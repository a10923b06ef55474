using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAlarmTriggeredEvent
  /// </summary>
  public interface IAlarmTriggeredEvent : IAlarmEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the triggered time.
    /// </summary>
    DateTime TriggeredTime
    {
      // TriggeredTime is a plain DateTime with no offset.
      get;
      set;
    }
  }
}
