using System;
using System.Threading.Tasks;
using Lantedor.Workspace.Components.Tiles;

namespace Lantedor.Mobile.General.Components.TileViews
{
    /// <summary>
    /// Component that will indicates that an URL is supported by the dashboard and
    /// build, render the web view into a tile content.
    /// </summary>
    /// <seealso cref="ITileViewBuilder" />
    public sealed class WebTileViewBuilder : ITileViewBuilder
    {
        #region Constants and Fields

        /// <summary>
        /// Fixed identifier returned by UniqueId, so this builder keeps the same id on every run.
        /// </summary>
        private static readonly Guid ComponentId = new Guid("{2B29A32F-A63F-4E6C-9A2B-84B6162325F0}");

        #endregion

        #region Properties

        /// <summary>
        /// Gets the priority of the builder. If multiple builders support the same content,
        /// the builder with the highest priority will be choose.
        /// </summary>
        public int Priority => 0;

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Gets the unique identifier of the component.
        /// </summary>
        public Guid UniqueId => ComponentId;

        #endregion

        #region Methods

        /// <summary>
        /// Creates the view model.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="buildOptions">The build options.</param>
        /// <returns>A tile view model.</returns>
        public Task<ITileViewModel> CreateViewModelAsync(object content, ITileBuildOptions buildOptions)
        {
            // Not supported
            return Task.FromResult<ITileViewModel>(null);
        }

        /// <summary>
        /// Determines whether the 'specified content' is supported.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>
        ///   <c>true</c> if the specified content is supported; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSupported(object content)
        {
            // Not supported
            return false;
        }

        /// <summary>
        /// Called when the object is being disposed.
        /// </summary>
        public void Dispose()
        {

        }
        #endregion
    }
}
