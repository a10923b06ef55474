/*
 * A routable event carrying a user descriptor string, keyed by its property name and set to empty
 * after the base defaults are applied.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  public class UserEvent : RoutableEvent, IUserEvent
  {
    [Field("UserDescriptor")]
    public string UserDescriptor
    {
      get => GetField(nameof(UserDescriptor));
      set => SetField(value, nameof(UserDescriptor));
    }

    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
      SetField(nameof(UserDescriptor), "");
    }
  }
}
