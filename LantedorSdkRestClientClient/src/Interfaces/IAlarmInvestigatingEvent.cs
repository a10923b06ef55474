using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAlarmInvestigatingEvent
  /// </summary>
  public interface IAlarmInvestigatingEvent : IAlarmEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the investigated by.
    /// </summary>
    Guid InvestigatedBy
    {
      // InvestigatedBy keeps the Guid, Desc and Type triple used by the other alarm events.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the investigated by desc.
    /// </summary>
    string InvestigatedByDesc
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the investigated by.
    /// </summary>
    string InvestigatedByType
    {
      get;
      set;
    }
  }
}
