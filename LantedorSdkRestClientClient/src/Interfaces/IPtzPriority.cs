/*
 * A field object that links a Guid, held in a property named Task, to an integer Priority value.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IPtzPriority : IFieldObject
    {
        /// <summary>
        /// Task here is a Guid property, not the System.Threading.Tasks.Task type that this file's
        /// using directive also brings into scope.
        /// </summary>
        Guid Task
        {
            get;
            set;
        }

        int Priority
        {
            get;
            set;
        }
    }
}
