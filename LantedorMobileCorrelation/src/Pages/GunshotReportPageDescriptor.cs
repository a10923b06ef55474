/*
 * Describes the gunshot report page to the workspace: its localized title, its place under the
 * Reports page group, a fixed unique id, the page type to create and its gun icon.
 */
using System;
using Lantedor.Enums;
using Lantedor.Mobile.Correlation.Pages.Views;
using Lantedor.Mobile.Interfaces;
using Lantedor.Resources;
using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.Correlation.Pages
{
    /// <summary>
    /// The gunshot report, listed under the Reports page group.
    /// </summary>
    public sealed class GunshotReportPageDescriptor : PageDescriptor
    {
        /// <summary>
        /// This is static readonly rather than const because a Guid cannot be a compile-time
        /// constant.
        /// </summary>
        private static readonly Guid Id = new Guid("{5E0B3D6C-2F71-4C8A-9B4E-7D1A6C3F8E25}");

        public override string Title => ResourcesProvider.GetString("Str_Gunshots");

        public override Guid Parent => PageGroups.Reports;

        public override Guid UniqueId => Id;

        public override Type PageType => typeof(GunshotReportPage);

        public GunshotReportPageDescriptor(Guid context) : base(context)
        {
            Image = Icons.Gun;
        }
    }
}
