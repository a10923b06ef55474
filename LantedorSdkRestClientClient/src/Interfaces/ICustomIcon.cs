/*
 * An icon identified by a Guid, with small and large variants stored as strings.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomIcon : IFieldObject
    {
        Guid GuidValue { get; set; }
        string DataSmall { get; set; }
        string DataLarge { get; set; }
    }
}
