/*
 * Bundles several events into one envelope event with fixed system-configuration source fields.
 * Its Events field holds the events' JSON as a single array string.
 */
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  public class MultiEvent : EventBase
  {
    public JArray Events
    {
      get
      {
        var value = GetField("Events");
        // Parses the stored text on every read, so each call returns a new JArray, and edits made
        // to that array are not written back.
        return JArray.Parse(value);
      }
    }

    public MultiEvent()
    {
    }

    public MultiEvent(IEnumerable<EventBase> evts)
    {
      SetField("SourceEntity", Guids.SystemConfiguration);
      SetField("SourceEntityDesc", "");
      SetField("SourceEntityType", "SystemConfigurations");
      SetField("EventType", "MultiEvent");
      SetField("Timestamp", DateTime.UtcNow);

      var arr = new JArray();
      foreach (var evt in evts)
        arr.Add(evt.ToJson());
      // The events are serialized here and stored as text, so later changes to them do not alter
      // the bundle; an empty sequence stores "[]".
      SetField("Events", arr.ToString());
    }
  }
}
