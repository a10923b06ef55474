/*
 * Describes the access report as a main-menu entry in the reports group. It is shown only when the
 * signed-in identity's granted privileges contain one fixed privilege Guid.
 */
using System;
using Lantedor.Enums;
using Lantedor.Mobile.AccessControl.Pages.Views;
using Lantedor.Mobile.Interfaces;
using Lantedor.Resources;
using TokenIdentityClaims = Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient.TokenIdentityClaims;
using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.AccessControl.Pages
{
    public sealed class AccessReportPageDescriptor : PageDescriptor
    {
        /// <summary>
        /// Fixed identity returned by UniqueId, so the entry keeps the same id on every run.
        /// </summary>
        private static readonly Guid Id = new Guid("{D6BA2409-693B-45E5-AE8F-FCD5D04C19F1}");

        public override string Title => ResourcesProvider.GetString("STR_ACCESS");

        public override Guid Parent => PageGroups.Reports;

        public override Guid UniqueId => Id;

        public override Type PageType => typeof(AccessReportPage);

        public AccessReportPageDescriptor(Guid context) : base(context)
        {
            Image = Icons.Reports;
        }

        public override bool VerifyAvailability(TokenIdentityClaims claims)
        {
            // This Guid matches the PrivilegeUsage attribute on AccessReportPageViewModel. A
            // claims set without it hides the report entry.
            return claims.GrantedPrivileges.Contains(new Guid("ca874005-80bd-431d-a876-6ecc1347787c"));
        }
    }
}
