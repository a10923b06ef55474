/*
 * Exposes a role entity's gateway settings as typed properties: three ports, four on/off switches
 * and a web application path. Each accessor hands storage to the inherited GetField and SetField
 * methods. The two constructors either start empty or pass an existing entity to the base
 * constructor.
 */
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
	public class MediaGatewayRoleEntity : RoleEntity, Interfaces.IMediaGatewayRoleEntity
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public MediaGatewayRoleEntity() { }

		/// <summary>
		/// Constructor from an existing entity.
		/// </summary>
		public MediaGatewayRoleEntity(Interfaces.IEntity source) : base(source) { }

		#endregion

		#region Properties

		[Field("HttpPort")]
		public int HttpPort
		{
			get => GetField<int>();
			set => SetField(value);
		}

		[Field("HttpsPort")]
		public int HttpsPort
		{
			get => GetField<int>();
			set => SetField(value);
		}

		[Field("ListenPort")]
		public int ListenPort
		{
			get => GetField<int>();
			set => SetField(value);
		}

		[Field("RtspEnabled")]
		public bool RtspEnabled
		{
			get => GetField<bool>();
			set => SetField(value);
		}

		[Field("SecureServer")]
		public bool SecureServer
		{
			get => GetField<bool>();
			set => SetField(value);
		}

		[Field("UseDefaultPorts")]
		public bool UseDefaultPorts
		{
			get => GetField<bool>();
			set => SetField(value);
		}

		[Field("UseRtsps")]
		public bool UseRtsps
		{
			get => GetField<bool>();
			set => SetField(value);
		}

		[Field("WebApplicationPath")]
		public string WebApplicationPath
		{
			// GetField is called here without a type argument, which is the form this code uses
			// for string fields.
			get => GetField();
			set => SetField(value);
		}

		#endregion
	}
}
