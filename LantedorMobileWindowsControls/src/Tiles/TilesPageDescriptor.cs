/*
 * Describes the tiles page: a localized title, an id parsed from the shared Tiles page id string,
 * TilesPage as the page type, priority 2, and the large view icon.
 */
#region Using Directives

using System;
using Lantedor.Mobile.Windows.Controls.Tiles.Views;
using Lantedor.Workspace.Pages;

#endregion

namespace Lantedor.Mobile.Windows.Controls.Tiles
{
  public sealed class TilesPageDescriptor : PageDescriptor
  {
    #region Properties

    public override string Title => Resources.ResourcesProvider.GetString("STR_AREAVIEW");

    /// <summary>
    /// A new Guid is parsed on every read, so the id string must be in a format the Guid
    /// constructor accepts, or this getter throws.
    /// </summary>
    public override Guid UniqueId => new Guid(Mobile.Interfaces.Pages.Tiles.Id);

    public override Type PageType => typeof(TilesPage);

    public override int Priority => 2;

    #endregion

    #region Constructor

    public TilesPageDescriptor(Guid context) : base(context)
    {
      Image = Enums.Icons.View_large;
    }

    #endregion
  }
}
