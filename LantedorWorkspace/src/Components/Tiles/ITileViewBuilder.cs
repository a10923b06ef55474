using System;
using System.Threading.Tasks;

namespace Lantedor.Workspace.Components.Tiles
{
    /// <summary>
    /// Builds the tiles of the content it supports.
    /// </summary>
    public interface ITileViewBuilder : IDisposable
    {
        Guid UniqueId { get; }

        int Priority { get; }

        bool IsEnabled { get; set; }

        bool IsSupported(object content);

        Task<ITileViewModel> CreateViewModelAsync(object content, ITileBuildOptions buildOptions);
    }
}
