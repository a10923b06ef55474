/*
 * Keeps an ordered trail of breadcrumb items in which the last entry is the current location.
 * After a navigation, that last entry is the only one flagged IsLast. Items are added with
 * AddBreadcrumbItem. Selecting an item cuts the trail after it, and NavigateBack (also used for
 * the Android back button) drops the last entry; both report the new current item through
 * OnSelectBreadcrumbItem. Emptying the trail reports through OnGoToRootCommand instead, so the
 * owner assigns these callbacks to react.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Windows.Controls.Controls.ViewModels
{
    public class BreadcrumbViewModel : ViewModelBase
    {
        public ObservableRangeCollection<BreadcrumbItem> BreadcrumbItems { get; } = new ObservableRangeCollection<BreadcrumbItem>();

        public ActionCommand GoToRootCommand { get; }

        public System.Action OnGoToRootCommand { get; set; }

        public ActionCommand<BreadcrumbItem> SelectBreadcrumbItemCommand { get; }

        public System.Action<BreadcrumbItem> OnSelectBreadcrumbItem { get; set; }

        private string _rootName;
        public string RootName
        {
            get => _rootName;
            set => SetProperty(ref _rootName, value);
        }

        private string _rootImage;
        public string RootImage
        {
            get => _rootImage;
            set => SetProperty(ref _rootImage, value);
        }

        public BreadcrumbViewModel()
        {
            GoToRootCommand = new ActionCommand(GoToRoot);
            SelectBreadcrumbItemCommand = new ActionCommand<BreadcrumbItem>(ExecuteGoToItem);
        }

        public override bool OnAndroidBackButtonPressed() => NavigateBack();

        /// <summary>
        /// Returns true when it handled the step. For example, [A,B,C] becomes [A,B], with B
        /// flagged last and passed to OnSelectBreadcrumbItem. A single item clears the trail
        /// through GoToRoot, and an empty trail returns false.
        /// </summary>
        public bool NavigateBack()
        {
            if (BreadcrumbItems.Count == 1)
            {
                GoToRootCommand.Execute();
                return true;
            }
            var lastItem = BreadcrumbItems.LastOrDefault();
            if (lastItem == null || !BreadcrumbItems.Any()) return false;

            int index = BreadcrumbItems.IndexOf(lastItem);
            var previousItem = BreadcrumbItems.ElementAtOrDefault(index - 1);

            BreadcrumbItems.RemoveAt(index);

            if (previousItem != null)
            {
                previousItem.IsLast = true;
                OnSelectBreadcrumbItem?.Invoke(previousItem);
            }
            return true;
        }

        public void AddBreadcrumbItem(BreadcrumbItem item)
        {
            // Only clears the flag on the existing items; the new item's IsLast is left as the
            // caller set it.
            BreadcrumbItems.ForEach(x => x.IsLast = false);
            BreadcrumbItems.Add(item);
        }

        private void ExecuteGoToItem(BreadcrumbItem item)
        {
            int index = BreadcrumbItems.IndexOf(item);
            // Take is lazy, so the kept prefix is copied before Clear empties its source. For
            // example, selecting B in [A,B,C] gives index 1 and keeps [A,B]. An item not in the
            // trail gives index -1 and leaves the trail empty.
            var breadcrumbItemsCopy = new ObservableCollection<BreadcrumbItem>(BreadcrumbItems.Take(index + 1));
            BreadcrumbItems.Clear();
            BreadcrumbItems.AddRange(breadcrumbItemsCopy);
            // Recomputes every flag from position, so only the new final item ends up with IsLast
            // set.
            BreadcrumbItems.ForEach(i => i.IsLast = BreadcrumbItems.IndexOf(i) == BreadcrumbItems.Count - 1);

            OnSelectBreadcrumbItem?.Invoke(item);
        }

        private void GoToRoot()
        {
            BreadcrumbItems.Clear();
            OnGoToRootCommand?.Invoke();
        }
    }
}
