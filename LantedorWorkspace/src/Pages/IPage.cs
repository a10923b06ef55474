using System;
using Lantedor.Enums;
using TokenIdentityClaims = Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient.TokenIdentityClaims;

namespace Lantedor.Workspace.Pages
{
    /// <summary>
    /// A page the workspace lists, in a context such as the main menu.
    /// </summary>
    public interface IPage
    {
        Guid UniqueId { get; }

        /// <summary>
        /// Where the page is listed (a PageContexts id).
        /// </summary>
        Guid Context { get; }

        /// <summary>
        /// The group the page is listed under; Guid.Empty for none.
        /// </summary>
        Guid Parent { get; }

        string Title { get; }

        Icons Image { get; }

        /// <summary>
        /// Orders the pages of a context, lower first.
        /// </summary>
        int Priority { get; }

        Type PageType { get; }

        /// <summary>
        /// The service, an <see cref="IPageCountProvider"/>, that gives the count shown beside the
        /// page; null for none.
        /// </summary>
        Type PageItemCountProviderServiceType { get; }

        /// <summary>
        /// Whether the signed-on user may open the page.
        /// </summary>
        bool VerifyAvailability(TokenIdentityClaims claims);
    }
}
