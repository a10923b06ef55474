/*
 * Holds a list of target coordinates and a list of source points, with a settable flag for whether
 * the reference is valid.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of GeoReference its callers use.</summary>
    public interface IGeoReference : IFieldObject
    {
        IList<ICoordinate> TargetPoints { get; set; }
        IList<IPoint> SourcePoints { get; set; }
        bool IsValid { get; set; }
        void InitializeAllFields();
    }
}
