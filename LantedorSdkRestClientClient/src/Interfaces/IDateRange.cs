/*
 * The start and end of a date range, both as non-nullable DateTime values.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDateRange : IFieldObject
    {
        DateTime Start { get; set; }
        DateTime End { get; set; }
    }
}
