/*
 * Holds fixed lists of privilege ids per kind of entity and maps an entity-type name to one of
 * them. It filters an enum's values by the [Privilege] ids the signed-on user holds, and asks the
 * server, for each entity, which requested privileges are granted. The client is resolved from the
 * Prism container at each call. With no application, container or client, the enum filter treats
 * the user as holding nothing and GetEntitiesPrivileges returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Attributes;
using Prism;
using Prism.Ioc;

namespace Lantedor.Workspace.SecurityCenterClient
{
    /// <summary>
    /// The privileges a drawer asks the server about for each kind of entity it shows: those the
    /// entity's widget reads from the granted privileges.
    /// </summary>
    public static class PrivilegeHelper
    {
        /// <summary>
        /// The lists are built once, on first use of the class. Guids returns arrays, so Add or
        /// Remove on these lists throws NotSupportedException, though an element can still be
        /// overwritten. new Guid accepts the braces and either letter case, as the lists mix.
        /// </summary>
        public static readonly IList<Guid> CameraPrivileges = Guids(
            "{b1e51df7-a180-4cde-90c7-6f925b819838}", "{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}", "{47fab8f5-db1a-4754-aa89-4da5d01c10ff}",
            "{09f6cec5-c339-4248-b675-3ef52fd5883a}", "{b93970a3-18d1-4888-8daf-a812ccb3fe06}", "{22750895-0efa-421f-aac3-0935ebebe3a2}",
            "{acaa8270-2deb-4654-860f-c027acfed80d}", "{b04cddbe-b774-4735-ac7d-32c1adbabd2b}");

        public static readonly IList<Guid> DoorPrivileges = Guids(
            "{6c5daa2a-f973-4f02-91bd-629e01423d00}", "{89488826-4ffd-4110-8c6e-e1eaa9f7d95d}", "{7d5fbfa3-5b0d-4e1d-b80c-6ef089902793}",
            "{95355180-a73a-4059-9e77-b129a2d37051}");

        public static readonly IList<Guid> IntrusionAreaPrivileges = Guids(
            "{29bc30eb-34d0-45d5-a00f-82384a89f8b3}", "{D2EF70FF-0708-4572-B0A6-5DF91AC07E85}", "{C92A01D5-17D6-4112-B7FA-339A1AD3EB7E}",
            "{d9ae66a3-ea94-408c-9434-c61db6088433}", "{81b04e90-6797-466f-a267-ce08c7959f97}", "{5ab0955f-19f9-404f-9215-9d5e0dedb3fd}");

        public static readonly IList<Guid> IntrusionInputDevicePrivileges = Guids("{29FF7A66-0B39-4F1F-B169-6E7DFC57B10F}");

        public static readonly IList<Guid> IntrusionOutputDevicePrivileges = Guids("{1e86af99-963d-410e-9307-8a04fd3222af}", "{2e01687e-8049-4ca5-9c17-947a8da71abe}");

        public static readonly IList<Guid> LprUnitPrivileges = Guids();

        public static readonly IList<Guid> PatrollerPrivileges = Guids();

        /// <summary>
        /// The privileges asked about for an entity of the given type; false for a type without any.
        /// </summary>
        public static bool TryGetPrivilegesGuids(string entityType, out IList<Guid> privileges)
        {
            // The match is exact and case-sensitive, and only these three names give a list:
            // "cameras" or "IntrusionInputDevices", for example, return false with null.
            switch (entityType)
            {
                case "Cameras":
                    privileges = CameraPrivileges;
                    return true;
                case "Doors":
                    privileges = DoorPrivileges;
                    return true;
                case "IntrusionAreas":
                    privileges = IntrusionAreaPrivileges;
                    return true;
                default:
                    privileges = null;
                    return false;
            }
        }

        /// <summary>
        /// The values of the enum whose [Privilege] the signed-on user holds; values without one are
        /// always offered.
        /// </summary>
        public static IList<T> GetAvailableEnumValuesForCurrentUser<T>() where T : struct, Enum
        {
            // An empty list replaces missing claims, so only values without a [Privilege]
            // attribute are then offered.
            IList<Guid> granted = CurrentClient?.IdentityClaims?.GrantedPrivileges ?? new List<Guid>();
            // Each value is matched to its field by name. A value whose field is not found, or has
            // no attribute, is kept; any other is kept only if its privilege id is granted.
            // Example: with A (no attribute) and B [Privilege(x)], a user granted nothing gets
            // [A].
            return Enum.GetValues(typeof(T)).Cast<T>()
                .Where(value => typeof(T).GetField(value.ToString())?.GetCustomAttribute<PrivilegeAttribute>() is not PrivilegeAttribute attribute
                                || granted.Contains(attribute.Privilege))
                .ToList();
        }

        /// <summary>
        /// Asks the server which of the privileges the signed-on user holds on each entity.
        /// </summary>
        public static async Task<IEntitiesPrivileges> GetEntitiesPrivileges(IList<object> entities, IList<Guid> privileges)
        {
            // Null is returned rather than an empty result, so callers must check it.
            IWorkspaceSecurityCenterClient client = CurrentClient;
            if (client == null || entities == null)
            {
                return null;
            }

            var entitiesPrivileges = new EntitiesPrivileges();
            // Items that are not IEntity are skipped without notice.
            foreach (IEntity entity in entities.OfType<IEntity>())
            {
                entitiesPrivileges.AddRequest(entity, privileges);
            }

            // The transaction is disposed once ExecuteAsync ends; nothing here catches a failure,
            // so it reaches the caller.
            using (var transaction = client.CreateTransaction())
            {
                foreach (EntityPrivilegeData privilegeData in entitiesPrivileges.PrivilegeData)
                {
                    foreach (Guid privilege in privilegeData.RequestedPrivileges)
                    {
                        // Each check names a single privilege, so the one boolean the callback
                        // receives can be credited to that privilege alone.
                        await transaction.QueueAsync(privilegeData.Entity.HasPrivilegesAsync(new List<Guid> { privilege }), granted =>
                        {
                            if (granted)
                            {
                                privilegeData.GrantedPrivileges.Add(privilege);
                            }

                            return Task.CompletedTask;
                        });
                    }
                }

                await transaction.ExecuteAsync();
            }

            return entitiesPrivileges;
        }

        /// <summary>
        /// The given privileges, one a line.
        /// </summary>
        public static string GetPrivilegesToString(IList<Guid> privileges)
        {
            // Every id, the last included, is followed by CR LF in the default lowercase form
            // without braces: two ids give "id1\r\nid2\r\n". Null gives an empty string.
            return privileges == null ? string.Empty : string.Concat(privileges.Select(privilege => privilege + "\r\n"));
        }

        /// <summary>
        /// Resolved anew at each use, so it follows the container's current registration; it is
        /// null when there is no application or container.
        /// </summary>
        private static IWorkspaceSecurityCenterClient CurrentClient =>
            PrismApplicationBase.Current?.Container?.Resolve<IWorkspaceSecurityCenterClient>();

        /// <summary>
        /// A malformed string makes new Guid throw FormatException, which would surface as a
        /// TypeInitializationException of the class.
        /// </summary>
        private static IList<Guid> Guids(params string[] ids) => Array.ConvertAll(ids, id => new Guid(id));
    }
}
