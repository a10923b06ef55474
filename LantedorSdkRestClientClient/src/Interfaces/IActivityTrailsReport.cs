using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IActivityTrailsReport
    /// </summary>
    public interface IActivityTrailsReport : IBaseReport
    {
        /// <summary>
        /// Gets the applications.
        /// </summary>
        List<string> Applications
        {
            // The filter lists are get-only; callers add to them in place.
            get;
        }

        /// <summary>
        /// Gets the impacted entities.
        /// </summary>
        List<Guid> ImpactedEntities
        {
            get;
        }

        /// <summary>
        /// Gets the impacted entities secondary.
        /// </summary>
        List<Guid> ImpactedEntitiesSecondary
        {
            get;
        }

        /// <summary>
        /// Gets the initiator entities.
        /// </summary>
        List<Guid> InitiatorEntities
        {
            get;
        }

        /// <summary>
        /// Gets or sets the instigator.
        /// </summary>
        Guid? Instigator
        {
            // Instigator and TopResult are nullable, so null is distinct from Guid.Empty or 0.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the top result.
        /// </summary>
        int? TopResult
        {
            get;
            set;
        }
    }
}
