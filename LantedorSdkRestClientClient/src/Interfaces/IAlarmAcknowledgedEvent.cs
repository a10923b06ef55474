using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAlarmAcknowledgedEvent
  /// </summary>
  public interface IAlarmAcknowledgedEvent : IAlarmEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the ack by.
    /// </summary>
    Guid AckBy
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the ack by desc.
    /// </summary>
    string AckByDesc
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the ack by.
    /// </summary>
    string AckByType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the ack reason.
    /// </summary>
    int AckReason
    {
      // AckReason is an int here, but IAlarmInstance declares AckReason as a string.
      get;
      set;
    }
  }
}
