using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAccessPointRuleQuery
    /// </summary>
    public interface IAccessPointRuleQuery : IEntityQuery
    {
        /// <summary>
        /// Gets the type of the access point rule.
        /// </summary>
        List<string> AccessPointRuleType
        {
            // AccessPointRuleType is a list here, whereas the entity holds a single string; the
            // query can match several types.
            get;
        }

        /// <summary>
        /// Gets the schedules.
        /// </summary>
        List<Guid> Schedules
        {
            get;
        }
    }
}
