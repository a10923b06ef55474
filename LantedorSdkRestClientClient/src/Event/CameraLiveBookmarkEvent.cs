/*
 * Carries the camera event fields unchanged under the event name CameraLiveBookmarkAdded, and
 * inherits all of its initialization.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  [Event("CameraLiveBookmarkAdded")]
  public class CameraLiveBookmarkEvent : CameraEvent, ICameraLiveBookmarkEvent
  {
    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
    }
  }
}
