/*
 * Identifies a datum by source id, source role and data type, as the by-id correlation report uses
 * it.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDatumKey : IFieldObject
    {
        #region Properties
        string SourceId { get; set; }
        Guid SourceRole { get; set; }
        Guid DataType { get; set; }
        #endregion
    }
}
