/*
 * A plate-recognition hit combines the time-zone event fields with hit metadata and two nested
 * read events, Read1 and Read2. Each read is stored as a field object of the concrete LprReadEvent
 * class and exposed through ILprReadEvent. Every property, scalar or nested, uses a field key
 * equal to its property name. InitializeAllFields sets the inherited defaults, then its own scalar
 * defaults, then a separately built and initialized LprReadEvent for each read.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  [Event("LprHit")]
  public class LprHitEvent : TimezoneEvent, ILprHitEvent
  {
    [Field("AttributesXml")]
    public string AttributesXml
    {
      get => GetField(nameof(AttributesXml));
      set => SetField(value, nameof(AttributesXml));
    }

    [Field("DefaultColor")]
    public string DefaultColor
    {
      get => GetField(nameof(DefaultColor));
      set => SetField(value, nameof(DefaultColor));
    }

    [Field("HitType")]
    public string HitType
    {
      get => GetField(nameof(HitType));
      set => SetField(value, nameof(HitType));
    }

    [Field("Id")]
    public Guid Id
    {
      get => this.GetField<Guid>(nameof(Id));
      set => SetField(value, nameof(Id));
    }

    [Field("IsProtected")]
    public bool IsProtected
    {
      get => this.GetField<bool>(nameof(IsProtected));
      set => SetField(value, nameof(IsProtected));
    }

    [Field("IsRealTime")]
    public bool IsRealTime
    {
      get => this.GetField<bool>(nameof(IsRealTime));
      set => SetField(value, nameof(IsRealTime));
    }

    [Field("LprRuleId")]
    public Guid LprRuleId
    {
      get => this.GetField<Guid>(nameof(LprRuleId));
      set => SetField(value, nameof(LprRuleId));
    }

    [Field("Read1")]
    public ILprReadEvent Read1
    {
      // Reads the nested object as the concrete LprReadEvent and returns it through the interface
      // type the property exposes; Read2 follows the same pattern under its own key.
      get => this.GetFieldObject<LprReadEvent, ILprReadEvent>(nameof(Read1));
      set => this.SetFieldObject(value, nameof(Read1));
    }

    [Field("Read2")]
    public ILprReadEvent Read2
    {
      get => this.GetFieldObject<LprReadEvent, ILprReadEvent>(nameof(Read2));
      set => this.SetFieldObject(value, nameof(Read2));
    }

    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
      SetField(nameof(AttributesXml), "");
      SetField(nameof(DefaultColor), "");
      SetField(nameof(HitType), "");
      SetField(nameof(Id), Guid.Empty);
      SetField(nameof(IsProtected), false);
      SetField(nameof(IsRealTime), false);
      SetField(nameof(LprRuleId), Guid.Empty);
      // Two distinct instances are built, and each is initialized before it is stored. As a
      // result, Read1 and Read2 never share one object, and every nested field, including each
      // read's Location, starts at its default.
      var lprReadEvent1 = new LprReadEvent();
      lprReadEvent1.InitializeAllFields();
      this.SetFieldObject(nameof(Read1), lprReadEvent1);
      var lprReadEvent2 = new LprReadEvent();
      lprReadEvent2.InitializeAllFields();
      this.SetFieldObject(nameof(Read2), lprReadEvent2);
    }
  }
}
