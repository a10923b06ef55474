/*
 * Models a media router role entity with four typed settings and a relation that loads its
 * redirectors. It also declares three nested field objects, Strategy, UdpPortRange and Redirector,
 * which describe redirector configuration. Every property reads and writes through the inherited
 * GetField and SetField family, and GetFieldObject and GetFieldObjectArray turn stored values into
 * the nested types. Each nested type overrides InitializeAllFields to write a default for every
 * one of its fields. Redirector builds a fully initialized UdpPortRange and an empty Strategy list
 * into its own defaults, so one Redirector holds one UdpPortRange and a list of Strategy objects.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
	public class MediaRouterRoleEntity : RoleEntity, Interfaces.IMediaRouterRoleEntity
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public MediaRouterRoleEntity() { }

		/// <summary>
		/// Constructor from an existing entity.
		/// </summary>
		public MediaRouterRoleEntity(Interfaces.IEntity source) : base(source) { }

		#endregion

		#region Properties

		[Field("RtspPort")]
		public int RtspPort
		{
			get => GetField<int>();
			set => SetField(value);
		}

		[Field("StartMulticastAddress")]
		public string StartMulticastAddress
		{
			get => GetField();
			set => SetField(value);
		}

		[Field("StartMulticastPort")]
		public int StartMulticastPort
		{
			get => GetField<int>();
			set => SetField(value);
		}

		[Field("UseSecureCommunication")]
		public bool UseSecureCommunication
		{
			get => GetField<bool>();
			set => SetField(value);
		}

		#endregion

		#region Relations

		public Task<ObservableCollection<Interfaces.IRedirector>> GetRedirectorsAsync()
		{
			// Redirector is the concrete class built for each item, and IRedirector fixes the
			// element type of the returned collection. "ServerId" is the same field name that
			// Redirector declares, "Redirectors" is passed as the relation name, and the two
			// boolean flags are forwarded unchanged.
			return GetFieldObjectRelationAsync<Redirector, Interfaces.IRedirector>("Redirectors", "ServerId", false, true);
		}

		#endregion

		#region Custom Objects

		public class Strategy : FieldObject, Interfaces.IStrategy
		{
			#region Constructor

			/// <summary>
			/// Constructor.
			/// </summary>
			public Strategy() { }

			#endregion

			#region Methods

			/// <summary>
			/// Initialize all strategy fields.
			/// </summary>
			public override void InitializeAllFields()
			{
				// The defaults are empty strings, false and 0, even though six of the nine
				// properties below are nullable. A freshly initialized Strategy therefore carries
				// a concrete value in every field instead of leaving the nullable ones unset.
				SetField("NetworkCardMac", "");
				SetField("ExportTricklingEnabled", false);
				SetField("LiveEnabled", false);
				SetField("PlaybackEnabled", false);
				SetField("Priority", 0);
				SetField("NetworkCardRtpPort", 0);
				SetField("NetworkCardRtspPort", 0);
				SetField("PublicAddresses", "");
				SetField("NetworkCardIPAddress", "");
			}

			#endregion

			#region Properties

			[Field("NetworkCardMac")]
			public string NetworkCardMac
			{
				get => GetField();
				set => SetField(value);
			}

			[Field("ExportTricklingEnabled")]
			public bool? ExportTricklingEnabled
			{
				get => GetField<bool?>();
				set => SetField(value);
			}

			[Field("LiveEnabled")]
			public bool? LiveEnabled
			{
				get => GetField<bool?>();
				set => SetField(value);
			}

			[Field("PlaybackEnabled")]
			public bool? PlaybackEnabled
			{
				get => GetField<bool?>();
				set => SetField(value);
			}

			[Field("Priority")]
			public int? Priority
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("NetworkCardRtpPort")]
			public int? NetworkCardRtpPort
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("NetworkCardRtspPort")]
			public int? NetworkCardRtspPort
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("PublicAddresses")]
			public string PublicAddresses
			{
				get => GetField();
				set => SetField(value);
			}

			[Field("NetworkCardIPAddress")]
			public string NetworkCardIPAddress
			{
				get => GetField();
				set => SetField(value);
			}

			#endregion
		}

		public class UdpPortRange : FieldObject, Interfaces.IUdpPortRange
		{
			#region Constructor

			/// <summary>
			/// Constructor.
			/// </summary>
			public UdpPortRange() { }

			#endregion

			#region Methods

			/// <summary>
			/// Initialize all UdpPortRange fields.
			/// </summary>
			public override void InitializeAllFields()
			{
				SetField("LowerBound", 0);
				SetField("UpperBound", 0);
			}

			#endregion

			#region Attributes

			[Field("LowerBound")]
			public int LowerBound
			{
				get => GetField<int>();
				set => SetField(value);
			}

			[Field("UpperBound")]
			public int UpperBound
			{
				get => GetField<int>();
				set => SetField(value);
			}

			#endregion
		}

		public class Redirector : FieldObject, Interfaces.IRedirector
		{
			#region Constructor

			/// <summary>
			/// Constructor.
			/// </summary>
			public Redirector() { }

			#endregion

			#region Methods

			/// <summary>
			/// Initialize all redirector fields.
			/// </summary>
			public override void InitializeAllFields()
			{
				// Unlike Strategy and UdpPortRange, Redirector runs the base FieldObject
				// initialization before writing its own defaults.
				base.InitializeAllFields();
				SetField("ServerId", Guid.Empty);
				// The nested range is created and initialized before it is stored. A new
				// Redirector's UdpPortRange therefore already holds both zero bounds instead of
				// being absent.
				var UdpPortRangeField = new UdpPortRange();
				UdpPortRangeField.InitializeAllFields();
				SetFieldObject("UdpPortRange", UdpPortRangeField);
				SetField("RtpPort", 0);
				SetField("RtspPort", 0);
				SetField("MaximumLiveStreams", 0);
				SetField("MaximumPlaybackStreams", 0);
				// The 0.0 literals pass doubles, which matches the double? type that the bandwidth
				// getters request.
				SetField("LiveBandwidthHardLimit", 0.0);
				SetField("LiveBandwidthSoftLimit", 0.0);
				SetField("PlaybackBandwidthHardLimit", 0.0);
				SetField("PlaybackBandwidthSoftLimit", 0.0);
				// Strategy starts as an empty list rather than null, so a new Redirector begins
				// with zero strategies.
				SetFieldArray("Strategy", new List<Interfaces.IStrategy>());
				SetField("IsAdvanceRedirectionStrategy", false);
			}

			#endregion

			#region Properties

			[Field("ServerId")]
			public Guid ServerId
			{
				get => GetField<Guid>();
				set => SetField(value);
			}

			/// <summary>
			/// The property name differs from its Field name, UdpPortRange, which is the name
			/// InitializeAllFields stores the range under.
			/// </summary>
			[Field("UdpPortRange")]
			public Interfaces.IUdpPortRange UdpPortRangeValue
			{
				get => GetFieldObject<UdpPortRange, Interfaces.IUdpPortRange>();
				set => SetFieldObject(value);
			}

			[Field("RtpPort")]
			public int? RtpPort
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("RtspPort")]
			public int? RtspPort
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("MaximumLiveStreams")]
			public int? MaximumLiveStreams
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("MaximumPlaybackStreams")]
			public int? MaximumPlaybackStreams
			{
				get => GetField<int?>();
				set => SetField(value);
			}

			[Field("LiveBandwidthHardLimit")]
			public double? LiveBandwidthHardLimit
			{
				get => GetField<double?>();
				set => SetField(value);
			}

			[Field("LiveBandwidthSoftLimit")]
			public double? LiveBandwidthSoftLimit
			{
				get => GetField<double?>();
				set => SetField(value);
			}

			[Field("PlaybackBandwidthHardLimit")]
			public double? PlaybackBandwidthHardLimit
			{
				get => GetField<double?>();
				set => SetField(value);
			}

			[Field("PlaybackBandwidthSoftLimit")]
			public double? PlaybackBandwidthSoftLimit
			{
				get => GetField<double?>();
				set => SetField(value);
			}

			[Field("Strategy")]
			public IList<Interfaces.IStrategy> Strategy
			{
				// Each stored strategy is exposed as a MediaRouterRoleEntity.Strategy instance
				// through IStrategy. The qualified name points at the nested Strategy class rather
				// than at this property of the same name.
				get => GetFieldObjectArray<MediaRouterRoleEntity.Strategy, Interfaces.IStrategy>();
				set => SetFieldArray(value);
			}

			[Field("IsAdvanceRedirectionStrategy")]
			public bool? IsAdvanceRedirectionStrategy
			{
				get => GetField<bool?>();
				set => SetField(value);
			}

			#endregion
		}

		#endregion
	}
}
