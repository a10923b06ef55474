namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessControlUnitQuery
  /// </summary>
  public interface IAccessControlUnitQuery : IEntityQuery
  {
    /// <summary>
    /// Gets or sets the address.
    /// </summary>
    string Address
    {
      // Address is a free-form string; this interface puts no format on it.
      get;
      set;
    }
  }
}
