using System;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.General.Pages.Views;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Resources;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.General.Pages
{
	/// <summary>
	/// Uses the same feature identifier as ThreatLevelService, so the page and its service are
	/// available together.
	/// </summary>
	[FeatureAvailability("{B8F5CFA9-0C2D-4E3A-9F78-4CB4FCAFBEF0}")]
	public sealed class ThreatLevelsPageDescriptor : PageDescriptor
	{
		#region Properties
		/// <summary>
		/// Gets the guids id.
		/// </summary>
		/// <value>
		/// The guids id.
		/// </value>
		private static readonly Guid Id = new Guid(Lantedor.Mobile.Interfaces.Pages.ThreatLevel.Id);

		/// <summary>
		/// Gets the priority.
		/// </summary>
		/// <value>
		/// The priority.
		/// </value>
		public override int Priority => 7;

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		public override string Title => ResourcesProvider.GetString(@"Str_ThreatLevels");

		/// <summary>
		/// Gets the unique id.
		/// </summary>
		/// <value>
		/// The unique id.
		/// </value>
		public override Guid UniqueId => Id;

		/// <summary>
		/// Gets the type of the page.
		/// </summary>
		/// <value>
		/// The type of the page.
		/// </value>
		public override Type PageType => typeof(ThreatLevelsPage);
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes <see cref="ThreatLevelsPageDescriptor"/>.
		/// </summary>
		/// <param name="context">Context Id.</param>
		public ThreatLevelsPageDescriptor(Guid context)
			: base(context)
		{
			// The parent is left at the base class default.
			Image = Lantedor.Enums.Icons.General_User2;
		}
		#endregion

		#region Methods
		public override bool VerifyAvailability(TokenIdentityClaims claims)
		{
			// The page is shown only to users granted this privilege.
			return claims.GrantedPrivileges.Contains(new Guid(@"{08d9fcba-ecad-4b75-b7e3-9acb8b27ba4b}")); // Threat Level
		}
		#endregion
	}
}
