#pragma warning disable 1591

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
	using System;

	using Attributes;

	using Interfaces;

	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Class UserTaskEntity.
	/// </summary>
	[EntityType("UserTasks", typeof (IUserTaskEntity), typeof (UserTaskEntity))]
	public class UserTaskEntity : Entity, IUserTaskEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserTaskEntity" /> class.
		/// </summary>
		public UserTaskEntity() : base("UserTasks")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserTaskEntity" /> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public UserTaskEntity(IEntity source) : base(source)
		{
		}

        /// <summary>
        /// The additional context of the task.
        /// </summary>
        [Field("Context")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public string Context
        {
            get { return GetField("Context"); }
            set { SetField(value, "Context"); }
        }

        /// <summary>
        /// Identification of the task in GUID format.
        /// </summary>
        [Field("Guid")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public Guid GuidValue
        {
            // Read-only here: the task identifier is never set through this model.
            get
            {
				return GetField<Guid>("Guid");
            }
        }

        /// <summary>
        /// Is this a system task? This means that it's related to the system configuration, and it shouldn't be displayed.
        /// </summary>
        [Field("IsSystemTask")]
        public bool IsSystemTask
        {
            get
            {
                // Read-only, with no valid-flags attribute unlike the other fields; callers that
                // list tasks use it to hide system configuration tasks.
                return GetField<bool>("IsSystemTask");
            }
        }

        /// <summary>
        /// The path of the task.
        /// </summary>
        [Field("Path")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public string Path
        {
            // Plain string passed through as given; this model does no checking of its format.
            get { return GetField("Path"); }
            set { SetField(value, "Path"); }
        }

        /// <summary>
        /// Sub-type of object the task is related to.
        /// </summary>
        [Field("TaskSubType")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public Guid TaskSubType
        {
            get
            {
				// TaskSubType narrows TaskType, so set both together when changing what object the
				// task relates to.
				return GetField<Guid>("TaskSubType");
            }
            set { SetField(value, "TaskSubType"); }
        }

        /// <summary>
        /// Type of task.
        /// </summary>
        [Field("TaskType")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public Guid TaskType
        {
            get
            {
				return GetField<Guid>("TaskType");
            }
            set { SetField(value, "TaskType"); }
        }
    }
}
