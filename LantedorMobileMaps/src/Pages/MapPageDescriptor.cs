using Lantedor.Enums;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Maps.Pages.Views;
using Lantedor.Resources;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace.Pages;
using System;
using System.Linq;

namespace Lantedor.Mobile.Maps.Pages
{
    /// <summary>
    /// Adds the map page to the menu, gated on the map privilege.
    /// </summary>
    public sealed class MapPageDescriptor : PageDescriptor
    {
        public override string Title => ResourcesProvider.GetString("STR_MAPS");

        /// <summary>
        /// Map.Id must parse as a Guid or this getter throws.
        /// </summary>
        public override Guid UniqueId => new Guid(Map.Id);
        public override Type PageType => typeof(MapPage);

        /// <summary>
        /// Ordering value among page descriptors.
        /// </summary>
        public override int Priority => 1;

        public MapPageDescriptor(Guid context) : base(context)
        {
            // Hardcode icon because Flyout menu is the only thing using PageDescriptor image
            Image = Icons.Map;
        }

        /// <summary>
        /// Claims without that privilege hide the page entirely.
        /// </summary>
        public override bool VerifyAvailability(TokenIdentityClaims claims)
        {

            // Only display Map if we have the Map privilege
            return claims.GrantedPrivileges.Contains(new Guid("{17574dde-92d5-430b-b4ab-24b50b48d063}"));
        }
    }
}
