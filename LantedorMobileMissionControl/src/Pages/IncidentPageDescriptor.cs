/*
 * Describes the incidents page to the workspace navigation: its localized title, icon, ordering
 * priority, the page type to create, and the service type that supplies its item count. The page
 * is available only when the caller's token claims grant one privilege GUID, the same one named in
 * the PrivilegeUsage attribute. The parent stays an empty GUID unless the two-argument constructor
 * supplies one, and that constructor runs the one-argument constructor first so the icon is still
 * set.
 */
using System;
using Lantedor.Enums;
using Lantedor.Mobile.MissionControl.Pages.Views;
using Lantedor.Mobile.MissionControl.Services.Api;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.MissionControl.Pages
{
    [FeatureAvailability("{43de187a-5861-4eeb-b0f3-099192ba0e1b}")]
    [PrivilegeUsage("{5bd2cd08-6084-4aa2-8fb0-ca0a8f6d1030}")]
    public sealed class IncidentPageDescriptor : PageDescriptor
    {
        public override string Title => Lantedor.Resources.ResourcesProvider.GetString("STE_LABEL_INCIDENTS");

        public override Guid Parent => _parent;

        public override Guid UniqueId => Id;

        public override int Priority => 3;

        public override Type PageType => typeof(IncidentPage);

        public override Type PageItemCountProviderServiceType => typeof(IIncidentCountApiService);

        /// <summary>
        /// Also read by Pages.Incident.Id, which formats this value as a braced, upper-case string.
        /// </summary>
        public static readonly Guid Id = new Guid("{AEF19F07-D6A8-433D-80D1-97956082092F}");

        private readonly Guid _parent = Guid.Empty;

        public IncidentPageDescriptor(Guid context) : base(context)
        {
            Image = Icons.Alert;
        }

        public IncidentPageDescriptor(Guid context, Guid parent) : this(context)
        {
            _parent = parent;
        }

        public override bool VerifyAvailability(TokenIdentityClaims claims)
        {
            return claims.GrantedPrivileges.Contains(new Guid("{5bd2cd08-6084-4aa2-8fb0-ca0a8f6d1030}"));
        }
    }
}
