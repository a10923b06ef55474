/*
 * Describes the alarm report page to the workspace: its resource title, icon, the page type to
 * create, the service type that supplies its item count, and an optional parent page. The page is
 * offered only when the user's token claims hold both privileges checked in VerifyAvailability.
 */
using System;
using Lantedor.Mobile.Core;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace.Pages;
using Lantedor.Mobile.General.Pages.Views;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;

namespace Lantedor.Mobile.General.Pages
{
	[FeatureAvailability("{DC1FFD86-8E0B-43F1-AC6F-252B3C9BCCF7}")]
	public sealed class AlarmReportPageDescriptor : PageDescriptor
	{
		#region Properties
		public static readonly Guid Id = new Guid("{1C9C123C-801B-49B2-805D-7A9D45D5CB06}");

		public override string Title
		{
			get => ResourcesProvider.GetString(@"Str_Alarms");
		}

		public override int Priority 
		{ 
			get => 3;
		}

		public override Guid UniqueId
		{
			get => Id;
		}

		public override Type PageType
		{
			get => typeof(AlarmReportPage);
		}

		public override Type PageItemCountProviderServiceType 
		{ 
			get => typeof(IAlarmService);
		}

		/// <summary>
		/// Stays Guid.Empty unless the two-argument constructor supplies a parent.
		/// </summary>
		private readonly Guid _parent = Guid.Empty;
		public override Guid Parent
		{
			get => _parent;
		}
		#endregion
		#region Constructors
		public AlarmReportPageDescriptor(Guid context)
			: base(context)
		{
			Image = Lantedor.Enums.Icons.General_Alarm;
		}

		/// <summary>
		/// Chains to the one-argument constructor, so the icon is set before the parent is stored.
		/// </summary>
		public AlarmReportPageDescriptor(Guid context, Guid parent)
			: this(context)
		{
			_parent = parent;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Both privileges are required; having only one of them makes the page unavailable.
		/// </summary>
		public override bool VerifyAvailability(TokenIdentityClaims claims)
		{
			return claims.GrantedPrivileges.Contains(new Guid(@"d72f6995-548c-4c38-a4fa-0fddd2a7674d")) // Close Active Alarms
				&& claims.GrantedPrivileges.Contains(new Guid(@"{c1514a8e-a820-4d4b-a51f-e5c5802ca58b}")); // 'Access Alarms' module
		}
		#endregion
	}
}
