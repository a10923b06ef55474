/*
 * View model for a page where the user picks one or several values from the list in
 * ValueSelection.Parameters. It hands the answer back through the parameters'
 * TaskCompletionSource. On initialization each value gets three callbacks into this view model: a
 * can-select check, a will-be-selected hook and a selected hook. Destroy detaches them again. Done
 * completes the task with the whole value list, whose IsSelected flags carry the choice, and
 * Cancel completes it with null. In single selection, picking a value clears the others and
 * completes at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Pages.ViewModels
{
    public class ValueSelectionPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Set only when InitializeAsync receives ValueSelection.Parameters; otherwise it stays
        /// null and Done or Cancel complete nothing.
        /// </summary>
        private TaskCompletionSource<IList<IValueSelection>> _taskCompletion;
        private readonly IToastMessageService _toastMessageService;

        private string _icon;
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        private bool _isMultiselect;
        public bool IsMultiselect
        {
            get => _isMultiselect;
            set => SetProperty(ref _isMultiselect, value);
        }

        public ObservableCollection<IValueSelection> Values { get; set; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand CancelCommand { get; }

        public ValueSelectionPageViewModel(INavigationService navigationService, IToastMessageService toastMessageService) : base(navigationService)
        {
            _toastMessageService = toastMessageService;
            // Both commands report that they cannot run while IsBusy is true.
            DoneCommand = new ActionCommand(OnDoneCommandExecute, OnCommandCanExecute);
            CancelCommand = new ActionCommand(OnCancelCommandExecute, OnCommandCanExecute);
            Values = new ObservableCollection<IValueSelection>();
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            if (parameters is ValueSelection.Parameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                Title = pageParameters.Title;
                IsMultiselect = pageParameters.MultiSelection;

                foreach(var value in pageParameters.PossibleValues)
                {
                    value.CanExecuteSelectDelegate = CanExecuteSelectCommand;
                    value.OnSelected = OnValueSelected;
                    value.OnWillBeSelected = OnWillSelectValue;
                    
                    Values.Add(value);
                }
            }
        }

        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                foreach (var i in Values)
                {
                    i.CanExecuteSelectDelegate = null;
                    i.OnSelected = null;
                    i.OnWillBeSelected = null;
                }

                Values.Clear();
                // If Done still runs after this, Values?.ToList() yields null and that becomes the
                // result.
                Values = null;
            }

            base.Destroy(destroying);
        }

        private void OnDoneCommandExecute()
        {
            IsBusy = true;

            try
            {
                // TrySetResult ignores any later completion, so a second Done, or Done after
                // Cancel, changes nothing.
                _taskCompletion?.TrySetResult(Values?.ToList());
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnCancelCommandExecute()
        {
            IsBusy = true;

            try
            {
                _taskCompletion?.TrySetResult(null);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool OnCommandCanExecute()
        {
            return !IsBusy;
        }

        private void OnWillSelectValue(IValueSelection value)
        {
            // Single selection: before an unselected value turns on, every value is turned off, so
            // only the new one ends up selected.
            if (!value.IsSelected && !IsMultiselect)
            {
                foreach (var i in Values)
                {
                    i.IsSelected = false;
                }
            }
        }

        private void OnValueSelected()
        {
            if (!IsMultiselect)
            {
                OnDoneCommandExecute();
            }
        }

        private bool CanExecuteSelectCommand(IValueSelection value)
        {
            // Single selection: an unselected value can always be picked, and the selected one
            // cannot be toggled off.
            if (!value.IsSelected && !IsMultiselect)
            {
                return true;
            }

            if (value.IsSelected && !IsMultiselect)
            {
                return false;
            }

            // Multi-selection: the selected count after the toggle must stay above zero. With two
            // selected, deselecting one gives 2 - 1 = 1 and is allowed. With one selected,
            // deselecting it gives 0 and is refused with a toast.
            var selectedValues = Values.Where(val => val.IsSelected);

            if (selectedValues.Count() + (value.IsSelected ? -1 : 1) > 0)
            {
                return true;
            }

            // We need at leat one value selected
            _toastMessageService.DisplayShortToast(ResourcesProvider.GetString("STR_SELECTION_REQUIRED"));
            return false;
        }
    }
}
