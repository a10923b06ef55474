/*
 * One search condition, held entirely as strings: a field name, a comparison, a value, a value
 * type and an optional field name for a variable value.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationSearchParameter : IFieldObject
    {
        #region Properties
        string FieldName { get; set; }
        string Value { get; set; }
        string VariableValueFieldName { get; set; }
        string Comparison { get; set; }
        string ValueType { get; set; }
        #endregion
    }
}
