/*
 * Groups attached data entries under one kind string, so IncidentData's attached data nests as
 * kinds, then entries.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of IncidentAttachedKind its callers use.</summary>
    public interface IIncidentAttachedKind : IFieldObject
    {
        string Kind { get; set; }
        IList<IIncidentAttachedDataEntry> AttachedData { get; set; }
        void InitializeAllFields();
    }
}
