/*
 * Adds the source time-zone id as a string field, which is set to empty after the routable base
 * defaults; camera and plate-read events build on this class.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  public class TimezoneEvent : RoutableEvent, ITimezoneEvent
  {
    [Field("SourceTimeZoneId")]
    public string SourceTimeZoneId
    {
      get => GetField(nameof(SourceTimeZoneId));
      set => SetField(value, nameof(SourceTimeZoneId));
    }

    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
      SetField(nameof(SourceTimeZoneId), "");
    }
  }
}
