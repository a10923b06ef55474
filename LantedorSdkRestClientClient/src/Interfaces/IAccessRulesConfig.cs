using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessRulesConfig
  /// </summary>
  public interface IAccessRulesConfig : IFieldObject
  {
    /// <summary>
    /// Gets or sets the access rule.
    /// </summary>
    Guid AccessRule
    {
      // AccessRule pairs with Side below; both are settable independently.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the side.
    /// </summary>
    string Side
    {
      get;
      set;
    }
  }
}
