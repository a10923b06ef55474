/*
 * Camera events extend the time-zone event with a description, an integer value and a video
 * encoder device id. Each is read and written through the inherited GetField and SetField under a
 * key equal to its property name. InitializeAllFields sets the inherited defaults first, then sets
 * these three to an empty string, zero and Guid.Empty.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  public class CameraEvent : TimezoneEvent, ICameraEvent
  {
    [Field("EventDescription")]
    public string EventDescription
    {
      get => GetField(nameof(EventDescription));
      set => SetField(value, nameof(EventDescription));
    }

    [Field("Value")]
    public int Value
    {
      get => this.GetField<int>(nameof(Value));
      set => SetField(value, nameof(Value));
    }

    [Field("VideoEncoderDevice")]
    public Guid VideoEncoderDevice
    {
      get => this.GetField<Guid>(nameof(VideoEncoderDevice));
      set => SetField(value, nameof(VideoEncoderDevice));
    }

    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
      SetField(nameof(EventDescription), "");
      SetField(nameof(Value), 0);
      SetField(nameof(VideoEncoderDevice), Guid.Empty);
    }
  }
}
