using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>A query on entities: the fields to return and the filters the query sets.</summary>
    public interface IEntityQuery
    {
        /// <summary>The fields to return for each entity.</summary>
        List<string> Fields { get; set; }

        /// <summary>The ids of the entities asked for.</summary>
        List<Guid> Guids { get; set; }
    }
}
