/*
 * Abstract base for widget view models that show one managed item, resolve it to an entity through
 * an entity cache, and expose header, layout and action state for binding. The constructor fills
 * SecondaryActions with the enabled external module actions, and every change to that collection
 * recomputes AreActionsAvailable, which gates the action sheet opened by ShowActionsCommand.
 * SetManagedItem stores the item, notifies bindings, then awaits ExtractEntityAsync to set
 * CurrentEntity through the lazily resolved EntityCache. The protected internal On helpers let
 * derived widgets raise layout, close, drawer and navigation events to their host. Destroy
 * disposes the ExtendedCommand instances in _commands and detaches the collection handler before
 * the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Logging;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Widgets.ViewModels
{
    public abstract class WidgetViewModel : ViewModelBase, IWidgetViewModel
    {
        #region Private Members
        private readonly IPageDialogService _pageDialogService;
        private IEntityCacheTask _entityCache;
        private string _header;
        private bool _isHeaderIconVisible;
        private bool _isInEditMode;
        private bool _isStandAlone;
        private bool _isScrollableInCompactMode;
        private object _managedItem;
        private bool _areActionsAvailable;
        /// <summary>
        /// Derived classes add commands here; on Destroy(true) each one that is an ExtendedCommand
        /// is disposed, and any other command type is left alone.
        /// </summary>
        protected List<ICommand> _commands;
        private bool _isHeaderVisible = true;
        private ObservableCollection<IWidgetViewModel> _widgetViewModels;
        private ScrollView _scrollView;
        private Color? _backgroundColor;
        #endregion

        #region Events

        /// <summary>
        /// Happens when the widget's background color changes
        /// </summary>
        public event EventHandler BackgroundColorChanged;

        /// <summary>
        /// Raised when the widget wants the popup to re-measure it
        /// </summary>
        public event EventHandler InvalidateLayout;

        public event EventHandler<bool> CloseRequested;

        /// <summary>
        /// Raised when a drawer slide action is requested.
        /// </summary>
        public event EventHandler<DrawerState> RequestDrawerState;

        public event EventHandler<IList<object>> NavigationRequested;

        #endregion

        #region Properties

        public Entity CurrentEntity { get; protected set; }

        public ActionCommand ShowActionsCommand { get; }
        public Color? BackgroundColor
        {
            get => _backgroundColor;
            // Setting the color runs OnBackgroundColorChanged through the SetProperty callback, so
            // listeners of BackgroundColorChanged get no event arguments and must read
            // BackgroundColor themselves.
            set => SetProperty(ref _backgroundColor, value, OnBackgroundColorChanged);
        }
        
        public virtual bool CanExecuteAction => false;

        public virtual bool IsFullScreenSupported => false;

        public bool ForceDetailsVisible { get; set; }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public bool IsHeaderVisible
        {
            get => _isHeaderVisible;
            set => SetProperty(ref _isHeaderVisible, value);
        }

        public bool IsHeaderIconVisible
        {
            get => _isHeaderIconVisible;
            set => SetProperty(ref _isHeaderIconVisible, value);
        }

        public bool IsInEditMode
        {
            get => _isInEditMode;
            set => SetProperty(ref _isInEditMode, value);
        }

        public bool IsStandAlone
        {
            get => _isStandAlone;
            set => SetProperty(ref _isStandAlone, value);
        }

        public bool IsScrollableInCompactMode
        {
            get => _isScrollableInCompactMode;
            // Only derived widgets can change this flag.
            protected set => SetProperty(ref _isScrollableInCompactMode, value);
        }

        public object ManagedItem
        {
            get => _managedItem;
            set => SetProperty(ref _managedItem, value);
        }

        public ObservableCollection<IWidgetViewModel> WidgetViewModels => _widgetViewModels;

        public virtual bool SupportCustomAction { get; }

        public ScrollView ScrollView
        {
            get => _scrollView;
            set => SetProperty(ref _scrollView, value);
        }

        public IWidgetViewContext Context { get; set; }

        /// <summary>
        /// Resolved on first access: the context's cache wins, otherwise a monitor is built from
        /// the client. A null result is not stored, so the lookup is retried on each access until
        /// one source exists. A non-null result is kept, so replacing Context later does not change
        /// the cache.
        /// </summary>
        public IEntityCacheTask EntityCache => _entityCache ?? (_entityCache = this.Context?.EntityCache ?? WorkspaceSecurityCenterClient?.BuildEntityMonitor());

        public ObservableRangeCollection<ExtendedCommand> SecondaryActions { get; } = new ObservableRangeCollection<ExtendedCommand>();

        public virtual bool ShouldBeVisible => true;

        public virtual int HeightAdjustementAsSubWidget => 0;

        public bool AreActionsAvailable
        {
            get => _areActionsAvailable;
            // Written only by OnSecondaryActionsCollectionChanged.
            private set => SetProperty(ref _areActionsAvailable, value);
        }

        protected IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient { get; }

        #endregion

        protected WidgetViewModel(IWorkspaceSecurityCenterClient scClient, IPageDialogService pageDialogService, IExternalModuleActionService externalModuleActionService)
        {
            WorkspaceSecurityCenterClient = scClient;
            _pageDialogService = pageDialogService;
            _commands = new List<ICommand>();
            _widgetViewModels = new ObservableCollection<IWidgetViewModel>();

            SecondaryActions.CollectionChanged += OnSecondaryActionsCollectionChanged;

            // The command awaits ShowActions, which opens an action sheet listing
            // SecondaryActions.
            ShowActionsCommand = new ActionCommand(async () => await ShowActions());
            // Without the service the widget starts with no secondary actions, and
            // AreActionsAvailable stays false until something is added.
            if (externalModuleActionService == null)
                return;
            // Only actions whose IsEnable is true are added. Each wrapped command executes the
            // action with this widget as its parameter. Every add fires CollectionChanged, so
            // AreActionsAvailable is recomputed once per action.
            foreach (var action in externalModuleActionService.GetActions(this).Where(x => x.IsEnable))
            {
                SecondaryActions.Add(new ExtendedCommand(action.DisplayText, () => action.Command.Execute(this)));
            }
        }

        /// <summary>
        /// Called before a drawer slides to the closed state. Method returns true if the slide should go through
        /// </summary>
        public virtual bool PreSlide(DrawerState neededState)
        {
            // Default lets every slide proceed; overrides can return false to veto it.
            return true;
        }

        /// <summary>
        /// Called once the drawer is closed
        /// </summary>
        public virtual void PostSlide(DrawerState neededState)
        {
        }

        public virtual Task PostSecondaryWidgetCreationAction(object parent)
        {
            return Task.CompletedTask;
        }

        public virtual bool ExecuteAction()
        {
            return false;
        }

        /// <summary>
        /// Header and ShouldBeVisible are notified before the entity lookup, so bindings refresh
        /// for the new item while CurrentEntity still holds the previous entity until the await
        /// completes.
        /// </summary>
        public virtual async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            ManagedItem = managedItem;

            RaisePropertyChanged(nameof(Header));
            RaisePropertyChanged(nameof(ShouldBeVisible));

            // Becomes null when no cache is available, the item is neither a T nor an
            // IEntityMapObject, or the cached entity is not a T.
            CurrentEntity = await ExtractEntityAsync<Entity>(managedItem);

            #region Logging

            if (CurrentEntity != null)
            {
                // The trace is written only when an entity was found.
                Application.Current.Trace("Debug", $"{GetType()} is now displaying {CurrentEntity.Name} ({CurrentEntity.Id})", string.Empty, null, nameof(SetManagedItem));
            }

            #endregion
        }

        /// <summary>
        /// Does its best to return the real entity the managed item refers to. It accepts entities instances and map objects
        /// The result is potentially from the cache and is not guaranteed to be up to date
        /// </summary>
        protected virtual async Task<T> ExtractEntityAsync<T>(object value) where T : Entity
        {
            // With no cache available, every input yields null.
            if (EntityCache != null)
            {
                switch (value)
                {
                    // An entity instance is not returned as is: it is looked up again by Id, so
                    // the caller gets the cached instance. The type pattern is tested before the
                    // map object case.
                    case T entity:
                        return await EntityCache.GetEntityAsync<IEntity>(entity.Id, true) as T;

                    case IEntityMapObject mapItem:
                        // The cached result is cast with as, so an entity of another type gives
                        // null rather than throwing. For example, asking for T while the map
                        // object points to an entity of a different type yields null.
                        return await EntityCache.GetEntityAsync<IEntity>(mapItem.EntityId, true) as T;
                    default:
                        return null;
                }
            }
            else return null;
        }

        protected internal void OnInvalidateLayout()
        {
            InvalidateLayout?.Invoke(this, EventArgs.Empty);
        }

        protected internal void OnCloseRequested(bool updateRequested)
        {
            CloseRequested?.Invoke(this, updateRequested);
        }

        protected internal void OnRequestDrawerState(DrawerState state)
        {
            RequestDrawerState?.Invoke(this, state);
        }

        protected internal void OnNavigationRequested(IList<object> items)
        {
            NavigationRequested?.Invoke(this, items);
        }

        private Task ShowActions()
        {
            // The title and the cancel label come from resources, no destructive button is passed,
            // and each ExtendedCommand in SecondaryActions becomes one option.
            return _pageDialogService.DisplayActionSheetAsync(ResourcesProvider.GetString("STE_LABEL_ACTIONS"), ResourcesProvider.GetString("STR_CANCEL"), null, SecondaryActions);

        }

        private void OnBackgroundColorChanged()
        {
            BackgroundColorChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSecondaryActionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // CanExecute is sampled only when the collection changes. A command whose CanExecute
            // later changes does not update this flag until the collection changes again.
            AreActionsAvailable = SecondaryActions.Where(a => a.CanExecute()).Count() > 0;
        }

        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    if (_commands.Count > 0)
                    {
                        // Non-ExtendedCommand entries are skipped by the as cast.
                        _commands.ForEach(c => (c as ExtendedCommand)?.Dispose());
                    }
                }

                // The handler is removed whether or not destroying is true. The finally block
                // makes sure base.Destroy still runs if disposing a command throws.
                SecondaryActions.CollectionChanged -= OnSecondaryActionsCollectionChanged;
            }
            finally
            {
                base.Destroy(destroying);
            }

        }
    }
}
