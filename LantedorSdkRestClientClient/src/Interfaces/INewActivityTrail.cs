/*
 * A field object that lays out one activity-trail record. It holds an integer template number,
 * Guid references for the activity type, initiator and impacted entity, strings for the machine,
 * application type and version, and a list of parameters. No role is listed as supporting it.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface INewActivityTrail : IFieldObject
    {
        int TemplateId
        {
            get;
            set;
        }

        Guid ActivityType
        {
            get;
            set;
        }

        Guid Initiator
        {
            get;
            set;
        }

        Guid ImpactedEntity
        {
            get;
            set;
        }

        string MachineName
        {
            get;
            set;
        }

        string AppType
        {
            get;
            set;
        }

        /// <summary>
        /// Parameters is an IList of IActivityTrailParameter, so it can hold any number of entries,
        /// and the interface sets no rule for null or an empty list.
        /// </summary>
        System.Collections.Generic.IList<IActivityTrailParameter> Parameters
        {
            get;
            set;
        }

        string AppVersion
        {
            get;
            set;
        }
    }
}
