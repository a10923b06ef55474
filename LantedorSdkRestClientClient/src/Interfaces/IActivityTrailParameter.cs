using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IActivityTrailParameter
  /// </summary>
  public interface IActivityTrailParameter : IFieldObject
  {
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    string Value
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [keep current format].
    /// </summary>
    bool KeepCurrentFormat
    {
      // KeepCurrentFormat is a bool flag that accompanies Value.
      get;
      set;
    }
  }
}
