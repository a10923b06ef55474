using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAdvancedSetting
  /// </summary>
  public interface IAdvancedSetting : IFieldObject
  {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    string Value
    {
      get;
      set;
    }
  }
}
