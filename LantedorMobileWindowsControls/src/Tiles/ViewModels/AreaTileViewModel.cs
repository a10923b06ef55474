/*
 * Tile view model for a single area. It wraps the entity in an AreaItem and, when tapped, opens
 * the tiles page again rooted at that area, passing the area's id and name. A tap does nothing if
 * the wrapped entity is not an AreaEntity or if navigation is already in progress. Any exception
 * is traced rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace Lantedor.Mobile.Windows.Controls.Tiles.ViewModels
{
  class AreaTileViewModel : EntityTileViewModel
  {
    private readonly INavigationService _navigationService;

    #region Properties

    public AreaItem Area { get; set; }
    #endregion

    #region Constructor
    public AreaTileViewModel(Entity entity, INavigationService navigationService)
    {
      _navigationService = navigationService;

      Area = new AreaItem(entity);
    }
    #endregion

    #region Properties

    public override EntityItem Entity => Area;

    #endregion

    #region Methods

    public override async Task TappedAsync()
    {
      try
      {
        var area = Entity.Entity as AreaEntity;
        // Checking IsNavigating stops a quick second tap from starting another navigation while
        // the first is still running.
        if (area != null && !_navigationService.IsNavigating)
        {
          Application.Current.Trace("Debug", "ExecuteTappedCommand on area tile");
          var tilePageParameters = new Mobile.Interfaces.Pages.Tiles.Parameters
          {
            RootEntityId = area.Id,
            RootEntityName = area.Name
          };
          await _navigationService.NavigateAsync(Mobile.Interfaces.Pages.Tiles.Id, tilePageParameters);
        }
      }
      catch (Exception ex)
      {
        Application.Current.Trace("An error has occurred while tapping area tile", ex, this);
      }
    }
    #endregion

  }
}
