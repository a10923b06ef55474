/*
 * Raises SnapshotRequested with a list of strings as its event argument.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IDiagnosticService
    {
        event EventHandler<List<string>> SnapshotRequested;
    }
}
