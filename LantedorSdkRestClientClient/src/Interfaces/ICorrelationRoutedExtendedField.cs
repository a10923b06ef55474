/*
 * Names one extended field to fetch by its source role, data type and original id, together with
 * the list of keys accepted for it.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationRoutedExtendedField : IFieldObject
    {
        #region Properties
        Guid SourceRole { get; set; }
        Guid DataType { get; set; }
        string OriginalId { get; set; }
        IList<string> AcceptedKeys { get; set; }
        #endregion
    }
}
