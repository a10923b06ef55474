/*
 * Describes a selectable identity provider. Its display name is prefixed with a localized label
 * and a space, and its Id is later sent as the login hint.
 */
using Lantedor.Resources;

namespace Lantedor.Mobile.Core.Services
{
    public class OpenIdProviderData
    {
        public string DisplayName { get; set; }

        public string Id { get; set; }

        public OpenIdProviderData(string displayName, string id)
        {
            DisplayName = ResourcesProvider.GetString("STE_LABEL_LOG_ON_WITH") + " " + displayName;
            Id = id;
        }
    }
}
