using Lantedor.Enums;
using Lantedor.Mobile.AutoVu.Pages.Views;
using Lantedor.Mobile.Interfaces;
using Lantedor.Sdk.Rest.Client.Client;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;
using System;

namespace Lantedor.Mobile.AutoVu.Pages
{
    /// <summary>
    /// PlateReport with Plates and Hits
    /// <See cref="PageDescriptor"/>
    /// </summary>
    [FeatureAvailability(FeaturePublisher.MainFeatureId)]
    public sealed class PlateReportPageDescriptor : PageDescriptor
    {
        /// <summary>
        /// The descriptor's UniqueId; Pages.PlateReport.Id is derived from this value.
        /// </summary>
        public static readonly Guid Id = new("{83AEC6A9-DF73-41F8-9331-BEA9C3090DBA}");

        public override string Title => Resources.ResourcesProvider.GetString("STR_PLATES");

        /// <summary>
        /// Listed under the Reports page group.
        /// </summary>
        public override Guid Parent => PageGroups.Reports;

        public override Guid UniqueId => Id;

        ///<summary>
        ///  The page type for the profile descriptor.
        ///</summary>
        public override Type PageType => typeof(PlateReportPage);

        /// <summary>
        /// The context decides where the page is shown; the module passes the main menu context.
        /// </summary>
        public PlateReportPageDescriptor(Guid context) : base(context)
        {
            Image = Icons.LprReadAndHit;
        }

        /// <summary>
        /// Cleared only if the user does not have the permission: PlateReader
        /// </summary>
        public override bool VerifyAvailability(TokenIdentityClaims claims)
        {
            // Availability depends only on this single granted privilege; without it the page is
            // hidden.
            return claims.GrantedPrivileges.Contains(new Guid("{9bf029f4-5402-45be-b283-9fc5cd5da7cb}"));
        }
    }
}
