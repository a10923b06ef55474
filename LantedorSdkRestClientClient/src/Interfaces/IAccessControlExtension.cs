namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessControlExtension
  /// </summary>
  public interface IAccessControlExtension : Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
  {
    /// <summary>
    /// Gets or sets the type of the extension.
    /// </summary>
    System.Guid ExtensionType
    {
      // ExtensionType is a Guid here, while IAccessControlUnitEntity declares its ExtensionType as
      // a string.
      get;
      set;
    }
  }
}
