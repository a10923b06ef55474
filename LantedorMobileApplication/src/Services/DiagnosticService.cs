using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// Where the pages that add to a diagnostic snapshot listen for it.
    /// </summary>
    public sealed class DiagnosticService : IDiagnosticService
    {
        public event EventHandler<List<string>> SnapshotRequested;
    }
}
