using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAdvanceSetting
  /// </summary>
  public interface IAdvanceSetting : IFieldObject
  {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    string Name
    {
      // IAdvanceSetting has the same shape as IAdvancedSetting, but the two are distinct types and
      // are not interchangeable.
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
