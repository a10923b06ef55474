/*
 * Declares the application entity's members: some settable, such as AppType and LoggedUser, and
 * some read-only, such as MachineName, StreamingVersion and LastLoggedTimestamp.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The ApplicationEntity entity as its callers see it.</summary>
    public interface IApplicationEntity : IEntity
    {
        string ApplicationVersion { get; set; }
        string AppType { get; set; }
        Guid ExternalApplicationOwner { get; set; }
        bool IsInBackwardCompatibilityMode { get; }
        DateTime LastLoggedTimestamp { get; }
        Guid LastLoggedUser { get; }
        Guid LoggedUser { get; set; }
        string MachineName { get; }
        int StreamingVersion { get; }
        string Version { get; }
    }
}
