using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAgentUrl
  /// </summary>
  public interface IAgentUrl : IFieldObject
  {
    /// <summary>
    /// Gets or sets the server unique identifier.
    /// </summary>
    Guid ServerId
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the application path.
    /// </summary>
    string ApplicationPath
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the rest URL.
    /// </summary>
    string RestUrl
    {
      // RestUrl is stored as a string and is not typed as a Uri.
      get;
      set;
    }
  }
}
