/*
 * Turns area entities into tile view models. IsSupported accepts only AreaEntity content.
 * CreateViewModelAsync resolves a factory from the container on every call, builds the view model
 * with it, and returns it in an already completed task.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Windows.Controls.Tiles.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Tiles;

#endregion

namespace Lantedor.Mobile.Windows.Controls.Tiles
{
  public sealed class AreaTileViewBuilder : ITileViewBuilder
  {
    #region Members

    private readonly IContainerExtension _container;
    private static readonly Guid ComponentId = new Guid("{1847BF20-3AF4-47FC-8087-408371CE137F}");

    #endregion

    #region Properties

    public int Priority => 0;

    public Guid UniqueId => ComponentId;

    public bool IsEnabled { get; set; } = true;

    #endregion

    #region Constructor

    public AreaTileViewBuilder(IContainerExtension container)
    {
      _container = container;
    }

    #endregion

    #region Methods

    public Task<ITileViewModel> CreateViewModelAsync(object content, ITileBuildOptions buildOptions)
    {
      var areaTileViewBuilder = _container.Resolve<Func<AreaEntity, AreaTileViewModel>>();
      // The as cast gives null for any other content, so IsSupported is the check that keeps this
      // argument non-null.
      var treeViewModel = areaTileViewBuilder(content as AreaEntity);

      return Task.FromResult<ITileViewModel>(treeViewModel);
    }

    public bool IsSupported(object content)
    {
      return content is AreaEntity;;
    }
    
    public void Dispose()
    {
      //No need to do anything.
    }

    #endregion
  }
}
