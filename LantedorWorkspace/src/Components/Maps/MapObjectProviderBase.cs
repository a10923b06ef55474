using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A map object provider that shows the entity types it supports which the user is allowed
    /// to see.
    /// </summary>
    public abstract class MapObjectProviderBase
    {
        private readonly IAllowedEntityTypeService _allowedEntityTypeService;

        protected MapObjectProviderBase(IAllowedEntityTypeService allowedEntityTypeService)
        {
            _allowedEntityTypeService = allowedEntityTypeService;
            AllowedEntityTypes = RetrieveAllowed(SupportedEntityTypes);
        }

        /// <summary>
        /// The entity type names the provider shows.
        /// </summary>
        protected abstract IList<string> SupportedEntityTypes { get; }

        /// <summary>
        /// The supported types the user is allowed to see.
        /// </summary>
        protected IList<string> AllowedEntityTypes { get; private set; }

        public virtual bool RequiresGeoReference => false;

        public IList<string> GetSupportedEntityTypes() => SupportedEntityTypes;

        /// <summary>
        /// Keeps, of the given types, those the provider supports.
        /// </summary>
        public void UpdateAllowedEntityType(IList<string> allowedEntityTypes)
        {
            AllowedEntityTypes = SupportedEntityTypes.Where(allowedEntityTypes.Contains).ToList();
        }

        /// <summary>
        /// A provider is of use while the user may see one of its types.
        /// </summary>
        public bool IsSupported() => AllowedEntityTypes.Any();

        private IList<string> RetrieveAllowed(IList<string> entityTypes)
        {
            if (entityTypes == null)
                return new List<string>();

            // The service takes the types it filters out of the list it is given, so it gets a copy.
            return _allowedEntityTypeService?.RetrieveFrom(entityTypes.ToList()) ?? entityTypes;
        }
    }
}
