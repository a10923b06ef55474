/*
 * A single plate read adds many fields to the time-zone event: plate text and state, image
 * strings, device, unit and patroller ids, speed, heading, several flags and a nested Location.
 * Each property reads and writes one entry through the inherited field accessors. Every key equals
 * its property name except the location, which is kept as a nested field object under the key
 * "Location". InitializeAllFields sets the inherited defaults, then empty strings, zeros, false
 * and Guid.Empty for its own fields, and finally a freshly initialized Location. A hit event holds
 * two of these reads, so these defaults apply to both of them.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
  [Event("LprRead")]
  public class LprReadEvent : TimezoneEvent, ILprReadEvent
  {
    [Field("AttributesXml")]
    public string AttributesXml
    {
      get => GetField(nameof(AttributesXml));
      set => SetField(value, nameof(AttributesXml));
    }

    [Field("ContextThumbnailImage")]
    public string ContextThumbnailImage
    {
      get => GetField(nameof(ContextThumbnailImage));
      set => SetField(value, nameof(ContextThumbnailImage));
    }

    [Field("DefaultColor")]
    public string DefaultColor
    {
      get => GetField(nameof(DefaultColor));
      set => SetField(value, nameof(DefaultColor));
    }

    [Field("DeviceId")]
    public Guid DeviceId
    {
      get => this.GetField<Guid>(nameof(DeviceId));
      set => SetField(value, nameof(DeviceId));
    }

    [Field("EditedRead")]
    public bool EditedRead
    {
      get => this.GetField<bool>(nameof(EditedRead));
      set => SetField(value, nameof(EditedRead));
    }

    [Field("Heading")]
    public double Heading
    {
      get => this.GetField<double>(nameof(Heading));
      set => SetField(value, nameof(Heading));
    }

    [Field("Id")]
    public Guid Id
    {
      get => this.GetField<Guid>(nameof(Id));
      set => SetField(value, nameof(Id));
    }

    [Field("IsHit")]
    public bool IsHit
    {
      get => this.GetField<bool>(nameof(IsHit));
      set => SetField(value, nameof(IsHit));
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

    [Field("Location")]
    public ILocation LocationValue
    {
      // The property name differs from the stored key, so both accessors use the literal
      // "Location". nameof(LocationValue) would read and write a different entry, one that
      // InitializeAllFields never sets.
      get => this.GetFieldObject<Location, ILocation>("Location");
      set => this.SetFieldObject(value, "Location");
    }

    [Field("LprThumbnailImage")]
    public string LprThumbnailImage
    {
      get => GetField(nameof(LprThumbnailImage));
      set => SetField(value, nameof(LprThumbnailImage));
    }

    [Field("ManualRead")]
    public bool ManualRead
    {
      get => this.GetField<bool>(nameof(ManualRead));
      set => SetField(value, nameof(ManualRead));
    }

    [Field("PatrollerId")]
    public Guid PatrollerId
    {
      get => this.GetField<Guid>(nameof(PatrollerId));
      set => SetField(value, nameof(PatrollerId));
    }

    [Field("Plate")]
    public string Plate
    {
      get => GetField(nameof(Plate));
      set => SetField(value, nameof(Plate));
    }

    [Field("PlateState")]
    public string PlateState
    {
      get => GetField(nameof(PlateState));
      set => SetField(value, nameof(PlateState));
    }

    [Field("Speed")]
    public double Speed
    {
      get => this.GetField<double>(nameof(Speed));
      set => SetField(value, nameof(Speed));
    }

    [Field("UnitId")]
    public Guid UnitId
    {
      get => this.GetField<Guid>(nameof(UnitId));
      set => SetField(value, nameof(UnitId));
    }

    [Field("VehicleMake")]
    public string VehicleMake
    {
      get => GetField(nameof(VehicleMake));
      set => SetField(value, nameof(VehicleMake));
    }

    /// <summary>
    /// Base defaults are set first, and each later call writes its own distinct key, so no step
    /// here overwrites another.
    /// </summary>
    public override void InitializeAllFields()
    {
      base.InitializeAllFields();
      SetField(nameof(AttributesXml), "");
      SetField(nameof(ContextThumbnailImage), "");
      SetField(nameof(DefaultColor), "");
      SetField(nameof(DeviceId), Guid.Empty);
      SetField(nameof(EditedRead), false);
      // The d suffix makes the stored default a double, the same type that the Heading and Speed
      // getters request; a plain 0 would be an int.
      SetField(nameof(Heading), 0d);
      SetField(nameof(Id), Guid.Empty);
      SetField(nameof(IsHit), false);
      SetField(nameof(IsProtected), false);
      SetField(nameof(IsRealTime), false);
      // The location is created and initialized before it is stored, so LocationValue on a freshly
      // initialized read returns an object with an empty address and zero coordinates.
      var location = new Location();
      location.InitializeAllFields();
      // The key is "Location", the name in the Field attribute, which the property reads too.
      this.SetFieldObject("Location", location);
      SetField(nameof(LprThumbnailImage), "");
      SetField(nameof(ManualRead), false);
      SetField(nameof(PatrollerId), Guid.Empty);
      SetField(nameof(Plate), "");
      SetField(nameof(PlateState), "");
      SetField(nameof(Speed), 0d);
      SetField(nameof(UnitId), Guid.Empty);
      SetField(nameof(VehicleMake), "");
    }

    /// <summary>
    /// Nested field object holding an address and three coordinates, each exposed through ILocation
    /// and keyed by its property name.
    /// </summary>
    public class Location : FieldObject, ILocation
    {
      [Field("Address")]
      public string Address
      {
        get => GetField(nameof(Address));
        set => SetField(value, nameof(Address));
      }

      [Field("Altitude")]
      public double Altitude
      {
        get => this.GetField<double>(nameof(Altitude));
        set => SetField(value, nameof(Altitude));
      }

      [Field("Latitude")]
      public double Latitude
      {
        get => this.GetField<double>(nameof(Latitude));
        set => SetField(value, nameof(Latitude));
      }

      [Field("Longitude")]
      public double Longitude
      {
        get => this.GetField<double>(nameof(Longitude));
        set => SetField(value, nameof(Longitude));
      }

      /// <summary>
      /// Sets only its own four fields and calls no base initializer: Address defaults to an empty
      /// string, and Altitude, Latitude and Longitude to the double 0.
      /// </summary>
      public override void InitializeAllFields()
      {
        SetField(nameof(Address), "");
        SetField(nameof(Altitude), 0d);
        SetField(nameof(Latitude), 0d);
        SetField(nameof(Longitude), 0d);
      }
    }
  }
}
