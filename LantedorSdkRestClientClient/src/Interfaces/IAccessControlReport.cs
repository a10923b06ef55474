using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessControlReport
  /// </summary>
  public interface IAccessControlReport : IBaseReport
  {
    /// <summary>
    /// Gets the areas.
    /// </summary>
    List<Guid> Areas
    {
      // The lists are get-only, so callers fill them in place rather than assigning a new list.
      get;
    }

    /// <summary>
    /// Gets the custom events.
    /// </summary>
    List<int> CustomEvents
    {
      get;
    }

    /// <summary>
    /// Gets or sets the disable expansion.
    /// </summary>
    bool? DisableExpansion
    {
      // The value is nullable, so null is a third state that is distinct from false.
      get;
      set;
    }

    /// <summary>
    /// Gets the events.
    /// </summary>
    List<string> Events
    {
      get;
    }
  }
}
