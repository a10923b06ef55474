#pragma warning disable 1591

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
	using System.Collections.ObjectModel;
	using System.Threading.Tasks;

	using Attributes;

	using Interfaces;

	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Class UserGroupEntity.
	/// </summary>
	[EntityType("UserGroups", typeof (IUserGroupEntity), typeof (UserGroupEntity))]
	public class UserGroupEntity : PrivilegedEntity, IUserGroupEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserGroupEntity" /> class.
		/// </summary>
		public UserGroupEntity() : base("UserGroups")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserGroupEntity" /> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public UserGroupEntity(IEntity source) : base(source)
		{
		}

        /// <summary>
        /// The external source unique identification.
        /// </summary>
        [Field("ExternalUniqueId")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public string ExternalUniqueId
        {
            // Pairs with ExternalUniqueIdProvider below; the identifier is only meaningful
            // together with the provider that issued it.
            get { return GetField("ExternalUniqueId"); }
            set { SetField(value, "ExternalUniqueId"); }
        }

        /// <summary>
        /// External source unique identification provider.
        /// </summary>
        [Field("ExternalUniqueIdProvider")]
        [FieldValidFlags((uint)EntityDataTypes.UserConfigurationData)]
        public string ExternalUniqueIdProvider
        {
            get { return GetField("ExternalUniqueIdProvider"); }
            set { SetField(value, "ExternalUniqueIdProvider"); }
        }

        /// <summary>
        /// This value needs to be set to true if a privilege set to "PTZ Movement" needs to be intepreted as an "Interactive PTZ Movement" which is far less restrictive.
        /// </summary>
        [Field("SkipPtzEvaluation")]
        [FieldValidFlags(262144u)]
        public bool SkipPtzEvaluation
        {
            // The flag only widens how a "PTZ Movement" privilege is read, toward the less
            // restrictive interactive form; leave it false to keep the stricter reading.
            get
            {
                // Read as a bool, so a field the server never sent comes back as whatever GetField
                // gives for a missing value rather than null.
                return GetField<bool>("SkipPtzEvaluation");
            }
            set { SetField(value, "SkipPtzEvaluation"); }
        }

        /// <summary>
		/// Get the users directly assigned to this group.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>Task&lt;ObservableCollection`1&gt;.</returns>
		public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            // Passing false keeps this to users assigned straight to the group; members reached
            // only through child groups are left out.
            return GetGuidRelationAsync("Members", "Id", false, query);
        }

		/// <summary>
		/// Get the users assigned to this group and its child groups.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>Task&lt;ObservableCollection`1&gt;.</returns>
		public Task<ObservableCollection<IEntity>> GetMembersRecursiveAsync(IQueryFilter query = null)
        {
            // Passing true also pulls in users of child groups, so the result can be larger than
            // GetMembersAsync for the same group and filter.
            return GetGuidRelationAsync("MembersRecursive", "Id", true, query);
        }
    }
}
