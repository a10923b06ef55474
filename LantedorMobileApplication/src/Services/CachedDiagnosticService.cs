/*
 * Keeps a persisted queue of diagnostic entries. On construction it hooks the application's
 * diagnostic tracer, so each traced entry is appended, and then it appends a session marker.
 * Entries go through the settings service, whose CachedDiagnostics property is read, changed and
 * written back. GetCachedDiagnostics returns that same stored queue.
 */
using Lantedor.Mobile.Core;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Application.Services
{
    public class CachedDiagnosticService : ICachedDiagnosticService
    {
        private readonly IPersistentSettingsService _persistentSettingsService;

        public CachedDiagnosticService(IPersistentSettingsService persistentSettingsService)
        {
            _persistentSettingsService = persistentSettingsService;
            SubscribeDiagnostics();
            AddCachedDiagnosticEntry(new DiagnosticData(string.Empty, string.Empty, "New session detected", string.Empty));
        }

        public IEnumerable<DiagnosticData> GetCachedDiagnostics()
        {
            return _persistentSettingsService.CachedDiagnostics;
        }

        private void SubscribeDiagnostics()
        {
            // Only subscribes when the current Xamarin.Forms application implements
            // IDiagnosticHost; otherwise the session marker is the only entry ever added.
            if (Xamarin.Forms.Application.Current is IDiagnosticHost host)
                host.DiagnosticTracer.DiagnosticReceived += OnTracerDiagnosticReceived;
        }

        private void AddCachedDiagnosticEntry(DiagnosticData entry)
        {
            if (_persistentSettingsService.CachedDiagnostics != null)
            {
                var cachedDiagnostic = _persistentSettingsService.CachedDiagnostics;
                cachedDiagnostic.Enqueue(entry);
                // Assigned back after Enqueue so the settings setter runs; if the stored queue is
                // null the entry is dropped.
                _persistentSettingsService.CachedDiagnostics = cachedDiagnostic;
            }
        }

        private void OnTracerDiagnosticReceived(object sender, DiagnosticEventArgs e)
        {
            AddCachedDiagnosticEntry(e.DiagnosticData);
        }
    }
}
