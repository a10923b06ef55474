using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessPointsInfo
  /// </summary>
  public interface IAccessPointsInfo : IFieldObject
  {
    /// <summary>
    /// Gets or sets the device identifier.
    /// </summary>
    string DeviceId
    {
      // DeviceId is typed as a string, not a Guid.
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

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    string Type
    {
      get;
      set;
    }
  }
}
