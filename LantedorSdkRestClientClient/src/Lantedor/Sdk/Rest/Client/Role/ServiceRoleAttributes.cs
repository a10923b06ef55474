/*
 * Shared values and metadata types for REST role plugins: constant diagnostic names, a role
 * identifier, a marker attribute, a route description, and a plugin attribute that parses its
 * identifier from text. The types share no state and need no call order.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Role
{
    public static class RoleGlobals
    {
        /// <summary>
        /// Name of the startup diagnostic
        /// </summary>
        public const string StartupDiagnostic = "Startup";

        /// <summary>
        /// Name of the platform startup diagnostic
        /// </summary>
        public const string PlatformStartupDiagnostic = "Create";

        public const string ServiceReadyDiagnostic = "ServiceReadyDiagnostic";

        /// <summary>
        /// A Guid cannot be const, so this is a static field, parsed from the string when the class
        /// is first used.
        /// </summary>
        public static Guid RestPluginRoleId = new Guid("{94477A58-8D8D-44A6-B5A7-52827BF38F23}");
    }

    public class ServicePluginAttribute : Attribute
    {
        public ServicePluginAttribute() { }
    }

    public class RouteInfo
    {
        public string RouteName { get; private set; }
        public string LocalPath { get; private set; }
        public string RemotePath { get; private set; }
        public string RouteTemplate { get; private set; }

        public string RemoteServer { get; private set; }

        public System.Reflection.Assembly ExecutingAssembly { get; private set; } = null;

        public RouteInfo(System.Reflection.Assembly executingAssembly, string routeName, string localPath, string remotePath, string routeTemplate, string remoteServer)
        {
            ExecutingAssembly = executingAssembly;
            RouteName = routeName;
            LocalPath = localPath;
            RemotePath = remotePath;
            RouteTemplate = routeTemplate;
            RemoteServer = remoteServer;
        }
    }

    public class RestRolePluginAttribute : Attribute
    {
        public Guid PluginId { get; private set; }
        public string Description { get; private set; }
        public string Name { get; private set; }

        public RestRolePluginAttribute(string pluginId, string name,string description)
        {
            // The Guid constructor throws on null or malformed text, so a bad pluginId fails when
            // the attribute is instantiated, such as when it is read through reflection.
            PluginId = new Guid(pluginId);
            Name = name;
            Description = description;
        }
    }
}
