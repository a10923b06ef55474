/*
 * Finds view types marked with AttachedViewModelAttribute by scanning every loaded assembly, and
 * exposes each view with its view model type in Views. RefreshViews runs the scan on a background
 * task only while Views is empty. The scan assigns Views once, at its end, so readers see either
 * the old or the new list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Pairs a discovered view type with the view model type named by its attribute.
    /// </summary>
    public class AttachedViewData
    {
        public Type ViewModelType { get; }

        public Type ViewType { get; }

        internal AttachedViewData(Type viewModelType, Type viewType)
        {
            ViewModelType = viewModelType;
            ViewType = viewType;
        }
    }

    public class ViewLocatorService : IViewLocatorService
    {
        /// <summary>
        /// Starts empty, which makes the first RefreshViews call scan.
        /// </summary>
        public IReadOnlyCollection<AttachedViewData> Views { get; private set; } = new List<AttachedViewData>();

        public async Task RefreshViews()
        {
            // Once a scan finds at least one view, no later call rescans; if a scan finds none,
            // the next call scans again.
            if (Views.Count == 0)
            {
                // Reflection over all assemblies runs off the calling thread.
                await Task.Run(() => DiscoverAttachedViews());
            }
        }

        private void DiscoverAttachedViews()
        {
            var attachedViews = new List<AttachedViewData>();
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                // Any failure while reading one assembly skips that assembly, and the scan goes on
                // with the rest.
                try
                {
                    if (assembly.IsDynamic)
                    {
                        // GetExportedTypes will throw an exception for dynamic assemblies
                        continue;
                    }
                    var types = assembly.GetExportedTypes();

                    foreach (var type in types)
                    {
                        // inherit is false, so the attribute must sit on the type itself; when
                        // several are present, only the first is used.
                        var attachedViewModelTypeAttributes = type.GetCustomAttributes(typeof(AttachedViewModelAttribute), false);

                        if (attachedViewModelTypeAttributes.Length > 0)
                        {
                            attachedViews.Add(new AttachedViewData((((AttachedViewModelAttribute)attachedViewModelTypeAttributes[0])).ViewModelType, type));
                        }
                    }
                }
                catch (Exception)
                {
                    // Swallow, unable to retrieve exported types for this assembly
                    // We don't expect the loader to raise for this use case
                }
            }

            Views = attachedViews;
        }
    }
}
