using Lantedor.Enums;
using Lantedor.Mobile.Interfaces.Data;
using System.Threading.Tasks;
using System;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Call Dispose() to release the multi-selection handler.
    /// </summary>
    public abstract class ElementSelectionPageDelegateBase : IDisposable
    {
        /// <summary>
        /// Guards Dispose so repeated calls do nothing.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Determines whether paging is enabled for the queries.
        /// </summary>
        public bool PagingEnabled { get; set; } = false;

        /// <summary>
        /// Determines which Guids to enable in a multiselect page.
        /// </summary>
        /// <value>The available selection.</value>
        public IList<Guid> AvailableSelection { get; set; }

        /// <summary>
        /// Determines the initially selected entities in the page. A null value will produce an empty initial selection.
        /// </summary>
        public IList<object> InitialSelection { get; set; }

        /// <summary>
        /// Optional handler for a multi-selection, released on dispose.
        /// </summary>
        public virtual Func<List<IElementView>, List<Guid>, Task<bool>> MultiSelectionHandler { get; set; } = null;

        /// <summary>
        /// Override to provide template for the result list
        /// </summary>
        /// <value>The item template.</value>
        public abstract DataTemplateSelector ItemTemplateSelector { get; }


        /// <summary>
        /// A query mechanism for the Element Selection page to use
        /// </summary>
        /// <returns>The query.</returns>
        /// <param name="page">Page.</param>
        /// <param name="searchQuery">Search query.</param>
        /// <param name="pageSize">Page size.</param>
        public abstract Task<IList<IElementView>> Query(int page, string searchQuery, int pageSize);

        /// <summary>
        /// Protected: only subclasses can create an instance.
        /// </summary>
        protected ElementSelectionPageDelegateBase()
        {
        }

        public void Dispose() => Dispose(true);

        /// <summary>
        /// Follows the standard dispose pattern. Subclasses that override it should call the base
        /// method so the handler is released and the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Releasing the handler drops the captured references so the delegate's targets
                // can be collected.
                MultiSelectionHandler = null;
            }

            _disposed = true;
        }
    }
}
