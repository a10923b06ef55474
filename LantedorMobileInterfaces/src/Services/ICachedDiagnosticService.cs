/*
 * Returns previously cached DiagnosticData entries as an enumerable sequence.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Core;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ICachedDiagnosticService
    {
        IEnumerable<DiagnosticData> GetCachedDiagnostics();
    }
}
