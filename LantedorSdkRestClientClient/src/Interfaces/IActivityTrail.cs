using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IActivityTrail
  /// </summary>
  public interface IActivityTrail : IReportInstanceResult
  {
    /// <summary>
    /// Gets or sets the activity unique identifier.
    /// </summary>
    int ActivityId
    {
      // ActivityId is an int, while Activity below is a Guid; these are different values.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the name of the initiator entity.
    /// </summary>
    string InitiatorEntityName
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the initiator entity unique identifier.
    /// </summary>
    Guid InitiatorEntityId
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the initiator entity.
    /// </summary>
    string InitiatorEntityType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the initiator entity version.
    /// </summary>
    string InitiatorEntityVersion
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the activity.
    /// </summary>
    Guid Activity
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    string Description
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the name of the impacted entity.
    /// </summary>
    string ImpactedEntityName
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the impacted entity unique identifier.
    /// </summary>
    Guid ImpactedEntityId
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the impacted entity.
    /// </summary>
    string ImpactedEntityType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the impacted entity version.
    /// </summary>
    string ImpactedEntityVersion
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the machine.
    /// </summary>
    string Machine
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the application.
    /// </summary>
    string ApplicationType
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the application version.
    /// </summary>
    string ApplicationVersion
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the timestamp utc.
    /// </summary>
    DateTime TimestampUtc
    {
      // TimestampUtc is the only timestamp in this type, and its name marks it as UTC.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the name of the impacted entity2.
    /// </summary>
    string ImpactedEntityName2
    {
      // The "2" fields repeat the impacted-entity group of four for a second impacted entity.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the impacted entity2 unique identifier.
    /// </summary>
    Guid ImpactedEntityId2
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the impacted entity2.
    /// </summary>
    string ImpactedEntityType2
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the impacted entity2 version.
    /// </summary>
    string ImpactedEntityVersion2
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the original initiator entity unique identifier.
    /// </summary>
    Guid OriginalInitiatorEntityId
    {
      // The OriginalInitiator fields sit beside the Initiator fields, so a trail can carry two
      // initiators.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the name of the original initiator entity.
    /// </summary>
    string OriginalInitiatorEntityName
    {
      get;
      set;
    }
  }
}
