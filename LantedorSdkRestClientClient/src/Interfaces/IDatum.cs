/*
 * One correlation datum: data type, source id and role, UTC timestamp, location, extra parameters
 * as string pairs, and its key.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDatum : IFieldObject
    {
        #region Properties
        Guid DataType { get; set; }
        string SourceId { get; set; }
        Guid SourceRole { get; set; }
        DateTime TimestampUtc { get; set; }
        IDictionary<string, string> AdditionalParameters { get; set; }
        ICoordinate Location { get; set; }
        /// <summary>
        /// The key holds SourceId, SourceRole and DataType again, as a separate object.
        /// </summary>
        IDatumKey DatumKeyValue { get; set; }
        #endregion
    }
}
