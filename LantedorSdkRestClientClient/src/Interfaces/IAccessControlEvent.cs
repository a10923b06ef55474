namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessControlEvent
  /// </summary>
  public interface IAccessControlEvent : IReportInstanceResult
  {
    /// <summary>
    /// Gets or sets the event ID.
    /// </summary>
    int EventID
    {
      // EventID is a non-nullable int, so an event always carries an ID value; callers cannot tell
      // "unset" from 0 by type alone.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the event timestamp (local time).
    /// </summary>
    System.DateTime EventTimestamp
    {
      // Documented as local time, unlike LocalEventTimestamp below; keep the two separate when
      // mapping, because both are plain DateTime with no offset.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the event.
    /// </summary>
    string EventType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the custom event identifier.
    /// </summary>
    int CustomEventId
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the local time of the event.
    /// </summary>
    System.DateTime LocalEventTimestamp
    {
      // DateTime carries no zone here; TimeZone holds the zone as a string, so a consumer needs
      // both to place the event in time.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the time zone.
    /// </summary>
    string TimeZone
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the unit unique identifier.
    /// </summary>
    System.Guid UnitGuid
    {
      // The Guid references below are value types and can never be null; an absent reference still
      // has to be some Guid value.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the device unique identifier.
    /// </summary>
    System.Guid DeviceGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the access point unique identifier.
    /// </summary>
    System.Guid AccessPointGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the access point group unique identifier.
    /// </summary>
    System.Guid AccessPointGroupGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the credential unique identifier.
    /// </summary>
    System.Guid CredentialGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the second credential unique identifier.
    /// </summary>
    System.Guid CredentialGuid2
    {
      // CredentialGuid2 is a second credential slot alongside CredentialGuid, so an event can
      // reference two credentials at once.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the cardholder unique identifier.
    /// </summary>
    System.Guid CardholderGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the rule unique identifier.
    /// </summary>
    System.Guid RuleGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the credential unique identifier.
    /// </summary>
    string CredentialUniqueID
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    byte Status
    {
      // Status is a byte, so it only holds 0 to 255; values outside that range cannot be assigned
      // without a cast.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the source entity unique identifier.
    /// </summary>
    System.Guid SourceEntityGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the XML data.
    /// </summary>
    string XmlData
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the offline period.
    /// </summary>
    int OfflinePeriod
    {
      // OfflinePeriod is an int here, but IAlarmInstance declares its OfflinePeriod as a byte; do
      // not assume the two share a range.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the escort credential unique identifier.
    /// </summary>
    System.Guid EscortCredentialGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the second escort credential unique identifier.
    /// </summary>
    System.Guid EscortCredentialGuid2
    {
      // The escort fields mirror the credential and cardholder fields above, with a second
      // credential slot for each.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the escort cardholder unique identifier.
    /// </summary>
    System.Guid EscortCardholderGuid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [license plate match].
    /// </summary>
    bool LicensePlateMatch
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [under duress].
    /// </summary>
    bool UnderDuress
    {
      get;
      set;
    }
  }
}
