using System;
using System.Collections.Generic;
using Lantedor.Workspace.Pages;

namespace Lantedor.Workspace
{
    /// <summary>
    /// What the loaded modules bring to the application: their pages and their components.
    /// </summary>
    public interface IWorkspace
    {
        /// <summary>
        /// The page descriptors and page groups registered by the modules.
        /// </summary>
        IReadOnlyList<IPage> Pages { get; }

        /// <summary>
        /// The components (widget builders, map object providers, tile builders...) registered by
        /// the modules.
        /// </summary>
        ComponentCollection Components { get; }

        string ApplicationVersion { get; }

        string DeviceId { get; }

        string DeviceName { get; }

        /// <summary>
        /// Raised once the modules of the signed-on system are loaded.
        /// </summary>
        event EventHandler ModulesLoaded;

        void AddPage(IPage page);
    }
}
