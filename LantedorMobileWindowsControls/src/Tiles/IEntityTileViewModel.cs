/*
 * Tile view model contract for an entity, adding read-only Privileges and Entity to
 * ITileViewModel, two IDestructible interfaces and INotifyPropertyChanged.
 */
using System.ComponentModel;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Workspace.Components.Tiles;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Windows.Controls.Tiles
{
    public interface IEntityTileViewModel : ITileViewModel, IDestructible, Prism.Navigation.IDestructible, INotifyPropertyChanged
    {
        EntityPrivilegeData Privileges { get; }
        EntityItem Entity { get; }
    }
}
