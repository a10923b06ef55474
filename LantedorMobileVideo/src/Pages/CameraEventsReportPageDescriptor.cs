/*
 * Describes the camera events report page for the workspace. It gives the page's title, icon, page
 * type and fixed identifier, and places it under the reports page group. The page is offered only
 * when the user's claims grant one specific privilege.
 */
using System;

using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Video.Pages.Views;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;
using Icons = Lantedor.Enums.Icons;
using TokenIdentityClaims = Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient.TokenIdentityClaims;

namespace Lantedor.Mobile.Video.Pages
{
    [FeatureAvailability("{E50F0013-5EEA-47F7-A012-ECA4F2CE6BD7}")]
    public sealed class CameraEventsReportPageDescriptor : PageDescriptor
    {
        private static readonly Guid Id = new Guid("{31DF4A8D-8AC0-433A-970D-3014BED4AA2C}");

        public override string Title => ResourcesProvider.GetString("STR_CAMERA_EVENTS");
        public override Guid Parent => PageGroups.Reports;
        public override Guid UniqueId => Id;

        public override Type PageType => typeof(CameraEventsReportPage);

        public CameraEventsReportPageDescriptor(Guid context) : base(context)
        {
            Image = Icons.Report;
        }

        public override bool VerifyAvailability(TokenIdentityClaims claims)
        {
            // Availability depends only on this privilege being granted, not on any other claim.
            return claims.GrantedPrivileges.Contains(new Guid("{7c2d3803-46b0-4e75-ae9c-9f1b0d4525ac}"));
        }
    }
}
