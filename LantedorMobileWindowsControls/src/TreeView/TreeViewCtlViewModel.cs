/*
 * Backs a drill-down tree of checkable items shown one level at a time. CurrentViewItems holds
 * either the top-level Items or, once a group is entered, a back entry followed by that group's
 * children. The navigation commands set CurrentSelectedItemGroup and rebuild the visible list. The
 * select command flips an item's tick, pushes the new value down to every descendant, and
 * recomputes the state of that item's direct parent.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Data;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.TreeView
{
  public class TreeViewCtlViewModel : ViewModelBase
  {
    #region Members
    /// <summary>
    /// Starting at MinValue lets the first navigation always pass the 500 ms check in
    /// NavigateIntoItem.
    /// </summary>
    private DateTime _lastNavigation = DateTime.MinValue;
    private bool _canCheckItems = true;
    private ObservableCollection<ITreeViewItem> _items;
    #endregion

    #region Properties
    /// <summary>
    /// The CurrentViewItems property. The items that are currently being displayed
    /// </summary>
    public ObservableCollection<ITreeViewItem> CurrentViewItems { get; } = new ObservableCollection<ITreeViewItem>();

    /// <summary>
    /// The CanCheckItems property.
    /// </summary>
    public bool CanCheckItems
    {
      get => _canCheckItems;
      set => SetProperty(ref _canCheckItems, value);
    }

    public ObservableCollection<ITreeViewItem> Items
    {
      get => _items;
      // After assignment, OnItemsChanged subscribes to the new collection's changes and rebuilds
      // the visible list at once.
      set => SetProperty(ref _items, value, OnItemsChanged);
    }

    public ActionCommand<ITreeViewItem> NavigateIntoItemCommand { get; }
    public ActionCommand<ITreeViewItem> GoBackCommand { get; }
    public ActionCommand<ITreeViewItem> SelectItemCommand { get; }

    /// <summary>
    /// Null means the top level is shown; otherwise this is the group whose children are listed.
    /// </summary>
    public ITreeViewItem CurrentSelectedItemGroup { get; set; }


    #endregion

    #region Constructor

    public TreeViewCtlViewModel()
    {
      NavigateIntoItemCommand = new ActionCommand<ITreeViewItem>(OnNavigateIntoCommand);
      GoBackCommand = new ActionCommand<ITreeViewItem>(OnGoBackCommand);
      SelectItemCommand = new ActionCommand<ITreeViewItem>(OnSelectItemCommand);
    }

    private void OnNavigateIntoCommand(ITreeViewItem item)
    {
      NavigateIntoItem(item);
    }

    private void OnGoBackCommand(ITreeViewItem item)
    {
      // The command parameter is ignored. The target is the current group's Parent, and a null
      // Parent brings back the top-level Items.
      NavigateIntoItem(CurrentSelectedItemGroup.Parent);
    }

    private void OnSelectItemCommand(ITreeViewItem item)
    {
      if (CanCheckItems)
      {
        // Toggling cascades: the new value covers the whole subtree, then the item's direct parent
        // is recomputed.
        SetIsSelected(item, !item.IsSelected);
      }
    }

    #endregion

    #region Methods

    private void OnItemsChanged()
    {
      Items.CollectionChanged += ItemsOnCollectionChanged;
      RefreshItems();
    }

    private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      RefreshItems();
    }

    private void NavigateIntoItem(ITreeViewItem item)
    {
      // Calls within 500 ms of the last accepted navigation are dropped, so a second tap 300 ms
      // after the first does nothing. _lastNavigation is updated only on success, so rejected
      // calls do not extend the window.
      if (DateTime.Now - _lastNavigation > TimeSpan.FromMilliseconds(500))
      {
        CurrentSelectedItemGroup = item;
        RefreshItems();
        _lastNavigation = DateTime.Now;
      }
    }

    private void RefreshItems()
    {
      // Every rebuild clears the list and refills it. Each shown item's state is first recomputed
      // from its children, so a group shows partial selection correctly when it appears.
      CurrentViewItems.Clear();
      if (CurrentSelectedItemGroup == null)
      {
        foreach (var item in Items)
        {
          RefreshIsSelected(item);
          CurrentViewItems.Add(item);
        }
      }
      else
      {
        // The first entry inside a group is a placeholder with only Parent set, which serves as
        // the way back out of the group.
        CurrentViewItems.Add(new TreeViewItem { Parent = CurrentSelectedItemGroup });
        foreach (var subItem in CurrentSelectedItemGroup.SubItems)
        {
          RefreshIsSelected(subItem);
          CurrentViewItems.Add(subItem);
        }
      }
    }

    private static void SetIsSelected(ITreeViewItem treeViewItem, bool value)
    {
      if (treeViewItem == null)
      {
        return;
      }

      // Children are set before this node. Each child's own call then recomputes this node through
      // its Parent, before this node is overwritten below.
      if (treeViewItem.SubItems?.Any() == true)
      {
        foreach (var item in treeViewItem.SubItems)
        {
          SetIsSelected(item, value);
        }
      }

      // Clearing the partial flag keeps an explicitly set item from being both ticked and partly
      // ticked.
      treeViewItem.IsPartialSelected = false;
      treeViewItem.IsSelected = value;

      // Only the direct parent is recomputed here. Higher ancestors are recomputed when
      // RefreshItems next shows them.
      RefreshIsSelected(treeViewItem.Parent);
    }

    /// <summary>
    /// Rebuilds a group's state from its direct children only. All ticked makes it ticked; a mix
    /// makes it partly ticked; none ticked or partly ticked makes it unticked. With no children, or
    /// with partly ticked children and none ticked, it is left unchanged.
    /// </summary>
    private static void RefreshIsSelected(ITreeViewItem treeViewItem)
    {
      if (treeViewItem == null)
      {
        return;
      }

      //If all children are selected, the node is in a normal state
      if (treeViewItem.SubItems?.Any() == true && treeViewItem.SubItems.TrueForAll(x => x.IsSelected))
      {
        treeViewItem.IsPartialSelected = false;
        treeViewItem.IsSelected = true;
      }
      //If some children are selected and some are not
      else if (treeViewItem.SubItems?.Any(x => x.IsSelected) == true && treeViewItem.SubItems?.Any(x => !x.IsSelected) == true)
      {
        treeViewItem.IsSelected = false;
        treeViewItem.IsPartialSelected = true;
      }
      //If no child is selected or partly selected
      else if (treeViewItem.SubItems?.Any() == true && !treeViewItem.SubItems.Any(x => x.IsPartialSelected))
      {
        treeViewItem.IsSelected = false;
        treeViewItem.IsPartialSelected = false;
      }
    }

    #endregion
  }
}
