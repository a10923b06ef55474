using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAlarmInstance
  /// </summary>
  public interface IAlarmInstance : IReportInstanceResult
  {
    /// <summary>
    /// Gets or sets the alarm Instance Identifier.
    /// </summary>
    int InstanceID
    {
      // InstanceID is an int, and IAlarmManager methods take the same int type for an instance.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the Alarm Guid.
    /// </summary>
    Guid Guid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger time.
    /// </summary>
    DateTime TriggerTime
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger entity.
    /// </summary>
    Guid TriggerEntity
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger event.
    /// </summary>
    string TriggerEvent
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
    /// Gets or sets the creation time.
    /// </summary>
    DateTime CreationTime
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the ack time.
    /// </summary>
    DateTime AckTime
    {
      // AckTime and InvestigatedTime are non-nullable DateTime values, so an instance always holds
      // some value in them.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the ack by.
    /// </summary>
    Guid AckBy
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the ack reason.
    /// </summary>
    string AckReason
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the external instance identifier.
    /// </summary>
    int ExternalInstanceID
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the offline period.
    /// </summary>
    byte OfflinePeriod
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the trigger event sub type.
    /// </summary>
    int TriggerEventSubType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the state.
    /// </summary>
    string State
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the investigated by.
    /// </summary>
    Guid InvestigatedBy
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the investigated time.
    /// </summary>
    DateTime InvestigatedTime
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="IAlarmInstance"/> has source condition.
    /// </summary>
    bool HasSourceCondition
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the dynamic content.
    /// </summary>
    string DynamicContent
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the priority.
    /// </summary>
    int Priority
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the latitude.
    /// </summary>
    double Latitude
    {
      // Latitude and Longitude are unbounded doubles; the interface sets no range on them.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the longitude.
    /// </summary>
    double Longitude
    {
      get;
      set;
    }
  }
}
