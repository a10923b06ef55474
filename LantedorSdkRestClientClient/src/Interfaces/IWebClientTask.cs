namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Represents the task configuration of a Web Client role.
    /// </summary>
    public interface IWebClientTask: IFieldObject
    {
        /// <summary>
        /// Gets or sets the path of the task.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// Gets or sets the unique GUID of an item.
        /// </summary>
        /// <returns>The unique GUID of the item.</returns>
        Guid GuidValue { get; set; }

        /// <summary>
        /// Gets or sets the task name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Task Type GUID.
        /// </summary>
        Guid TaskType { get; set; }

        /// <summary>
        /// Gets or sets the event task sub-type.
        /// </summary>
        Guid TaskSubType { get; set; }

        /// <summary>
        /// Gets or sets the context, which is the path to the task.
        /// </summary>
        string Context { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a task that is only proposed by the Web Client.
        /// </summary>
        bool IsSystemTask { get; set; }
    }
}
