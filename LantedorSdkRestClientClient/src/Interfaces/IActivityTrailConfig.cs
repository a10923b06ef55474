using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IActivityTrailConfig
  /// </summary>
  public interface IActivityTrailConfig : IFieldObject
  {
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    Guid Id
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="IActivityTrailConfig"/> is enabled.
    /// </summary>
    bool Enabled
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the description identifier.
    /// </summary>
    int DescriptionId
    {
      // DescriptionId is an int and Description is a string; both are kept.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    string Description
    {
      get;
      set;
    }
  }
}
