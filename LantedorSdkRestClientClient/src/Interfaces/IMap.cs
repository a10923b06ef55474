/*
 * A field object carrying map file data and extension, plus an optional provider, zoom level,
 * resolution and scale factor; the Nullable members allow null, which plain int or Guid could not.
 */
using System;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IMap : IFieldObject
    {
        #region Properties 
        Nullable<Guid> Provider { get; set; }

        string FileExtension { get; set; }

        string FileData { get; set; }

        Nullable<int> ZoomLevel { get; set; }

        Nullable<int> Resolution { get; set; }

        Nullable<int> ScaleFactor { get; set; }
        #endregion
    }
}
