using System;
using Lantedor.Enums;
using TokenIdentityClaims = Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient.TokenIdentityClaims;

namespace Lantedor.Workspace.Pages
{
    /// <summary>
    /// Describes a page a module lists in a context.
    /// </summary>
    public abstract class PageDescriptor : IPage
    {
        protected PageDescriptor(Guid context)
        {
            Context = context;
        }

        public Guid Context { get; }

        public abstract Guid UniqueId { get; }

        public abstract string Title { get; }

        public abstract Type PageType { get; }

        public virtual Guid Parent => Guid.Empty;

        public virtual int Priority => 0;

        public virtual Type PageItemCountProviderServiceType => null;

        public Icons Image { get; protected set; }

        /// <summary>
        /// Every user may open the page unless a descriptor says otherwise.
        /// </summary>
        public virtual bool VerifyAvailability(TokenIdentityClaims claims) => true;
    }
}
