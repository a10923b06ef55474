/*
 * Backs a modal page that lets the user narrow a list of entity items and returns the chosen
 * subset to the opener. OnNavigatedTo appends the passed items to Entities with each one marked,
 * and stores the opener's TaskCompletionSource. Selecting an item toggles its flags, and the title
 * shows how many items are currently marked. Done completes the task with only the marked items,
 * Cancel completes it with every item re-marked, and both then navigate back modally.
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
using static Lantedor.Mobile.Interfaces.Pages.MultiSelection;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    public class MultiSelectionPageViewModel : PageViewModelBase
    {
        #region Fields
        /// <summary>
        /// Completed by Done or Cancel; null until OnNavigatedTo receives page parameters.
        /// </summary>
        private TaskCompletionSource<List<IEntityItem>> _taskCompletion;
        private INavigationService _navigationService;
        private string _entitySelectionTitle;
        #endregion

        #region Commands
        public ActionCommand UnselectAllCommand { get; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand<IEntityItem> SelectItemCommand { get; }
        public ActionCommand CancelCommand { get; }
        #endregion

        #region Properties

        public string EntitySelectionTitle
        {
            get => _entitySelectionTitle;
            set => SetProperty(ref _entitySelectionTitle, value);
        }

        /// <summary>
        /// Holds the items shown on the page; their IsMultiSelected flags are the selection state
        /// read by Done and by the title.
        /// </summary>
        public ObservableCollection<IEntityItem> Entities { get; set; } = new ObservableCollection<IEntityItem>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSelectionPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service</param>
        public MultiSelectionPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;

            UnselectAllCommand = new ActionCommand(OnUnselectAllCommandExecute, OnUnselectAllCommandCanExecute);
            DoneCommand = new ActionCommand(OnDoneCommandExecute, OnCommandCanExecute);
            // Created without a can-execute check, so item toggling stays available while IsBusy
            // is set.
            SelectItemCommand = new ActionCommand<IEntityItem>(OnSelectItemCommandExecute);
            CancelCommand = new ActionCommand(OnCancelCommandExecute, OnCommandCanExecute);
        }

        #endregion

        #region Methods

        /// <summary>
        /// IsMultiSelected decides the direction and both flags follow it; for example, a marked
        /// item becomes unmarked and unselected, and the title count drops by one.
        /// </summary>
        private void OnSelectItemCommandExecute(IEntityItem item)
        {
            if (item.IsMultiSelected)
            {
                item.IsSelected = false;
                item.IsMultiSelected = false;
            }
            else
            {
                item.IsSelected = true;
                item.IsMultiSelected = true;
            }
            UpdateTitle();
        }

        #region Command Actions

        private void OnDoneCommandExecute()
        {
            IsBusy = true;

            try
            {
                // With no entities the caller still gets an empty list rather than null.
                if (Entities?.Count > 0)
                {
                    var filteredEntities = Entities.Where(x => x.IsMultiSelected);
                    _taskCompletion?.TrySetResult(filteredEntities.ToList());
                }
                else
                {
                    _taskCompletion?.TrySetResult(new List<IEntityItem>());
                }

                _navigationService.GoBackAsync(null, useModalNavigation: true);
            }
            catch (Exception ex)
            {
                // Failures are traced through the application rather than rethrown, and IsBusy is
                // still cleared in finally.
                Application.Current.Trace("An error has occurred while navigating", ex, this, nameof(OnDoneCommandExecute));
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
                // Re-marking every item means the caller receives the full original set,
                // discarding any toggles made on this page.
                if (Entities?.Count > 0)
                    Entities.ForEach(x => x.IsMultiSelected = true);

                _taskCompletion?.TrySetResult(Entities.ToList());
                _navigationService.GoBackAsync(null, useModalNavigation: true);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while navigating", ex, this, nameof(OnCancelCommandExecute));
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

        private void OnUnselectAllCommandExecute()
        {
            // Clears only IsMultiSelected; IsSelected keeps whatever value toggling left it with.
            Entities.ForEach(x => x.IsMultiSelected = false);
            UpdateTitle();
        }

        private bool OnUnselectAllCommandCanExecute()
        {
            if (Entities.Count == 0)
                return false;

            return true;
        }
        
        /// <summary>
        /// Makes the parameter modifications.
        /// </summary>
        public async override Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            if (parameters is Parameters pageParameters)
            {
                // Items are added to the existing Entities rather than replacing it, and each
                // starts marked so the page opens with everything chosen.
                var temp = new ObservableCollection<IEntityItem>(pageParameters.Entities);
                foreach (IEntityItem entity in temp)
                {
                    entity.IsMultiSelected = true;
                    Entities.Add(entity);
                }
                _taskCompletion = pageParameters.TaskCompletion;
            }

            UpdateTitle();
        }

        /// <summary>
        /// Formats the localized count string with the number of marked items; with five entities
        /// and two toggled off, the count is 3.
        /// </summary>
        private void UpdateTitle()
        {
            EntitySelectionTitle = String.Format(ResourcesProvider.GetString("STR_X_SELECTED"),
            Entities.Where(x => x.IsMultiSelected).Count());
        }
        #endregion


        #endregion
    }
}
