using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The UserTaskEntityFields
    /// </summary>
    public class UserTaskEntityFields : EntityFields
    {
        /// <summary> The ContextField </summary>
        public const string ContextField = "Context";

        /// <summary> The GuidField </summary>
        public const string GuidField = "Guid";

        /// <summary> The IsSystemTaskField </summary>
        public const string IsSystemTaskField = "IsSystemTask";

        /// <summary> The PathField </summary>
        public const string PathField = "Path";

        /// <summary> The TaskSubTypeField </summary>
        public const string TaskSubTypeField = "TaskSubType";

        /// <summary> The TaskTypeField </summary>
        public const string TaskTypeField = "TaskType";
        /// <summary>
        /// Constructor
        /// </summary>
        public UserTaskEntityFields()
        { }

    }
}
