using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessUnknownCredentialEvent
  /// </summary>
  public interface IAccessUnknownCredentialEvent : IAccessEvent, ITimezoneEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the length of the bit.
    /// </summary>
    uint BitLength
    {
      // BitLength is unsigned, so it cannot hold a negative value.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the card format.
    /// </summary>
    Guid CardFormat
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the credential.
    /// </summary>
    string CredentialType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the unique identifier.
    /// </summary>
    string UniqueID
    {
      get;
      set;
    }
  }
}
