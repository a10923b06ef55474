/*
 * Base view model for entity tiles. Each subclass supplies the Entity it shows, and the
 * constructor wires TappedCommand to the virtual TappedAsync, which by default completes at once
 * and does nothing.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Tiles;

namespace Lantedor.Mobile.Windows.Controls.Tiles
{
  public abstract class EntityTileViewModel : ViewModelBase, IEntityTileViewModel, ITileViewModel
  {
    #region Properties

    public abstract EntityItem Entity { get; }

    public EntityPrivilegeData Privileges { get; set; }

    public ActionCommand<TouchArgs> TappedCommand { get; protected set; }

    #endregion

    #region Constructor

    protected EntityTileViewModel()
    {
      // The touch arguments are dropped, so overrides of TappedAsync receive no details about the
      // touch.
      TappedCommand = new ActionCommand<TouchArgs>(async (touchArgs) => await TappedAsync());
    }

    #endregion
    #region Methods

    public virtual Task TappedAsync()
    { return Task.FromResult(true); }

    #endregion
  }
}
