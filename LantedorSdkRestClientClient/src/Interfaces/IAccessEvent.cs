using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessEvent
  /// </summary>
  public interface IAccessEvent : ITimezoneEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the cardholder.
    /// </summary>
    Guid Cardholder
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the cardholder desc.
    /// </summary>
    string CardholderDesc
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the cardholder.
    /// </summary>
    string CardholderType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the credentials.
    /// </summary>
    IList<Guid> Credentials
    {
      // Credentials is settable and typed as IList, so it may be replaced entirely as well as
      // edited in place.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the door side unique identifier.
    /// </summary>
    Guid DoorSideGuid
    {
      // Each Guid reference has a Desc string and a Type string beside it; keep the three together
      // when adding fields.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the door side unique identifier description.
    /// </summary>
    string DoorSideGuidDesc
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the door side unique identifier.
    /// </summary>
    string DoorSideGuidType
    {
      get;
      set;
    }
  }
}
