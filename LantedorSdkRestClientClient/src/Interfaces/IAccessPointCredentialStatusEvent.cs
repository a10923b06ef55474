using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessPointCredentialStatusEvent
  /// </summary>
  public interface IAccessPointCredentialStatusEvent : ITimezoneEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the credential unique identifier.
    /// </summary>
    Guid CredentialGuid
    {
      // This follows the same Guid, Desc and Type triple pattern that IAccessEvent uses for door
      // sides.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the credential unique identifier description.
    /// </summary>
    string CredentialGuidDesc
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the door side unique identifier.
    /// </summary>
    Guid DoorSideGuid
    {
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
