using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessPointGroupThreatLevelMapping
  /// </summary>
  public interface IAccessPointGroupThreatLevelMapping : IFieldObject
  {
    /// <summary>
    /// Gets or sets the access point group identifier.
    /// </summary>
    Guid AccessPointGroupId
    {
      // XmlInfo is an opaque string; the interface does not parse it.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the threat level identifier.
    /// </summary>
    Guid ThreatLevelId
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the XML information.
    /// </summary>
    string XmlInfo
    {
      get;
      set;
    }
  }
}
