/*
 * Pairs a Guid with a stream usage string as an IFieldObject; both values are settable.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Stream usage information
    /// </summary>
	public interface IStreamUsageInfo : IFieldObject
    {
        Guid Id { get; set; }

        string StreamUsage { get; set; }

    }
}
