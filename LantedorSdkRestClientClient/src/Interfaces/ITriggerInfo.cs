/*
 * Carries optional details of a trigger: a source entity, coordinates, a priority byte, a context
 * string, and lists of attached entities, forwarded recipients and URLs.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Informations relative to a trigger
    /// </summary>
    public interface ITriggerInfo : IFieldObject
    {

        Guid? SourceEntity { get; set; }

        /// <summary>
        /// Latitude and Longitude are separate nullable values, so either one can be unset.
        /// </summary>
        double? Latitude { get; set; }

        double? Longitude { get; set; }

        IList<Guid> AttachedEntities { get; set; }

        string Context { get; set; }

        IList<Guid> ForwardedRecipients { get; set; }

        byte? Priority { get; set; }

        IList<string> Urls { get; set; }
      
    }
}
