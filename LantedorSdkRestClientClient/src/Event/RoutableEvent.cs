/*
 * Base for routable events; it adds no fields, and its initializer only runs the EventBase
 * initialization.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  public class RoutableEvent : EventBase, IRoutableEvent
  {
    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
    }
  }
}
