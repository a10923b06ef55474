/*
 * Adds two optional filters to the entity query: a partition Guid and a NotInPartition flag.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IPartitionMemberQuery : IEntityQuery
    {
        /// <summary>
        /// Both filters are nullable, so null leaves the filter unset, which is different from
        /// false or an empty Guid.
        /// </summary>
        bool? NotInPartition
        {
            get;
            set;
        }

        Guid? Partition
        {
            get;
            set;
        }
    }
}
