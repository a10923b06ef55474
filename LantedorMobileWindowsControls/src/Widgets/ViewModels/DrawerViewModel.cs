using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Windows.Controls.Widgets.ViewModels
{
    /// <summary>
    /// A view model representing the drawer
    /// </summary>
    public sealed class DrawerViewModel : ViewModelBase, IDrawerViewModel
    {
        #region Fields

        private readonly IWorkspace _workspace;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly List<IWidgetViewModel> _subscribedWidgets = new List<IWidgetViewModel>();

        private IEntityCacheTask _entityCache;
        private Color _backgroundColor;
        private IDrawerContext _drawerContext;
        private double _height;
        private bool _extended;
        private bool _shown;
        private bool _isVisible;
        private bool _canNavigateBack = false;
        private View _mainContent;
        private List<object> _lastRequestedItems = new List<object>();
        private double _screenHeight;

        Stack<IList<object>> _previousItems = new Stack<IList<object>>();

        #endregion
        #region Events

        /// <summary>
        /// Occurs when the drawer needs to be closed
        /// </summary>
        public event EventHandler DrawerCloseRequested;

        /// <summary>
        /// Occurs when the drawer has been closed
        /// </summary>
        public event EventHandler<DrawerHiddenEventArgs> DrawerHidden;

        /// <summary>
        /// Occurs when the drawer has been extended
        /// </summary>
        public event EventHandler DrawerShown;

        /// <summary>
        /// Occurs when the drawer needs to invalidate its layout
        /// </summary>
        public event EventHandler InvalidateLayout;

        /// <summary>
        /// Occurs when the widget is ready. Allows the page to close and display content
        /// </summary>
        public event EventHandler WidgetReady;

        /// <summary>
        /// Request the current widget to enter a state. Mainly used by child widgets
        /// </summary>
        public event EventHandler<DrawerState> DrawerStateRequested;

        /// <summary>
        /// Request a placeholder clean up
        /// </summary>
        public event EventHandler DrawerPlaceholderRequested;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the background color for the drawer content
        /// </summary>
        public Color BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        /// <summary>
        /// Gets or sets the context associated with this drawer
        /// </summary>
        public IDrawerContext DrawerContext
        {
            get => _drawerContext;
            set => SetProperty(ref _drawerContext, value);
        }

        /// <summary>
        /// Gets or sets the height of the drawer
        /// </summary>
        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public WidgetInsertMode InsertMode { get; set; }

        /// <summary>
        /// A value indicating if the drawer is currently extended
        /// </summary>
        public bool IsExtended
        {
            get => _extended;
            private set => SetProperty(ref _extended, value);
        }

        /// <summary>
        /// A value indicating if the content is being displayed. Used to determine if back is intercepted
        /// </summary>
        public bool IsShown
        {
            get => _shown;
            set => SetProperty(ref _shown, value);
        }

        /// <summary>
        /// A value indicating if the drawer is currently visible
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool CanNavigateBack
        {
            get => _canNavigateBack;
            set => SetProperty(ref _canNavigateBack, value);
        }

        /// <summary>
        /// The main content of the drawer
        /// </summary>
        public View MainContent
        {
            get => _mainContent;
            set => SetProperty(ref _mainContent, value);
        }

        /// <summary>
        /// The screen's height
        /// </summary>
        public double ScreenHeight
        {
            get => _screenHeight;
            set => SetProperty(ref _screenHeight, value); 
        }

        #endregion
        #region Commands

        public ActionCommand NavigateBackCommand { get; }

        public ActionCommand CloseDrawerCommand { get; }

        #endregion
        #region Constructors

        public DrawerViewModel(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _workspace = workspace;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;

            SetDefaultBackgroundColor();

            NavigateBackCommand = new ActionCommand(
                async () => await OnNavigationBackRequested(), 
                () => CanNavigateBack)
                    .ObservesProperty(() => CanNavigateBack);

            CloseDrawerCommand = new ActionCommand(() => { DrawerCloseRequested?.Invoke(this, null); });
        }

        #endregion
        #region Methods

        /// <summary>
        /// Request a state change for the drawer
        /// </summary>
        /// <param name="state">A <see cref="DrawerState"/> value representing the requested state</param>
        public void RequestState(DrawerState state)
        {
            DrawerStateRequested?.Invoke(this, state);
        }

        /// <summary>
        /// Set the entities to be displayed in the drawer
        /// </summary>
        /// <param name="items">The IList of entities to be displayed in the drawer</param>
        public async Task<bool> SetRequestedAsync(IList<object> items, Guid? pageContext = null, bool isNavigating = false)
        {
            // An empty list, a null list, or a list holding only nulls is rejected before any
            // state changes, so the previous content stays on screen.
            if (items is not { Count: > 0 } || items.All(x => x == null))
                return false;

            // The entity cache is built lazily and lives until RaiseDrawerClosed disposes it; the
            // next request after a close builds a fresh one.
            _entityCache ??= _workspaceSecurityCenterClient.BuildEntityMonitor();

            // Same count and every previous item contained counts as the same selection, so
            // re-selecting it is a no-op and returns false. Duplicates can fool this check: [A, A]
            // matches a previous [A, B] only if B is also present, but [A, B] matches a previous
            // [A, A].
            if (items.Count == _lastRequestedItems.Count 
             && _lastRequestedItems.TrueForAll(x => items.Contains(x)))
            {
                return false;
            }

            var hasContent = false;

            // A fresh selection from outside starts a new back history; only back and forward
            // navigation between widgets keeps the stack.
            if (!isNavigating)
            {
                _previousItems = new Stack<IList<object>>();
                CanNavigateBack = false;
            }

            // A copy is kept, so later changes to the caller's list don't alter what this compares
            // against or pushes onto the back stack.
            _lastRequestedItems = items.ToList();

            //Unsubscribe to the widget events and reset the current drawer context
            UnsubscribeWidgets();
            DrawerContext?.Reset();

            // Remove all items
            DrawerPlaceholderRequested.Invoke(this, null);
            await Task.Delay(200);

            try
            {
                // Any failure here other than an ArgumentException is traced and DrawerContext is
                // cleared, so no content is built from the previous context.
                DrawerContext = await CreateDrawerContextAsync(items, pageContext: pageContext);
            }
            catch (ArgumentException)
            {
                // Simply throw this exception. It's used to validate method parameters
                throw;
            }
            catch (Exception e)
            {
                // Once the view model is destroyed, failures are expected from teardown and are
                // not traced.
                if (!IsDestroyed)
                {
                    Application.Current.Trace("An error occurred while creating drawer context", e);
                }

                DrawerContext = null;
            }

            try
            {
                // Set the items to the drawer
                DrawerContext?.SetEntities(items);

                // Set the main content and check if it has any content
                hasContent = await SetContentAsync(items);
            }
            catch (Exception e)
            {
                if (!IsDestroyed)
                {
                    Application.Current.Trace("An error occurred while setting drawer content", e);
                }
            }
            

            // The widget returned nothing. Close the drawer with a blank return flag so the map doesn't update
            if (!hasContent)
            {
                RaiseDrawerCloseRequested();
            }

            return hasContent;
        }

        /// <summary>
        /// The cameras are copied into a list of objects, because SetRequestedAsync takes
        /// IList&lt;object&gt;.
        /// </summary>
        internal async Task EntitySelectionChangedAsync(IList<CameraEntity> e)
        {
            var list = new List<object>();
            list.AddRange(e);
            await SetRequestedAsync(list);
        }

        /// <summary>
        /// Extends the drawer
        /// </summary>
        public async Task<bool> Extend()
        {
            // Secondary widgets are built at most once per content; SetContentAsync and Reset
            // clear IsExtended to allow it again.
            if (IsExtended)
                return false;

            // The flag is set before building, so a failed build still counts as extended until
            // the next reset.
            IsExtended = true;

            try
            {
                // Throws if no context exists yet; the catch below turns this into a false result.
                return await DrawerContext.BuildSecondaryWidgets(InsertMode);
            }
            catch (Exception e)
            {
                if (!IsDestroyed)
                {
                    Application.Current.Trace("An error occurred while extending drawer", e);
                }
            }

            return false;
        }

        /// <summary>
        /// Reset the drawer
        /// </summary>
        public void Reset()
        {
            DrawerContext?.Reset();
            IsExtended = false;
        }
        
        public void ResetRequested()
        {
            DrawerCloseRequested?.Invoke(this, null);
        }

        public override bool OnAndroidBackButtonPressed()
        {
            // Android back closes the drawer only while its content is shown; otherwise the base
            // handling applies.
            if (IsShown)
            {
                ResetRequested();
                return true;
            }

            return base.OnAndroidBackButtonPressed();
        }

        /// <summary>
        /// Resume function to re-enable the registrations
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            _subscribedWidgets?.ForEach(widget => widget.OnResume());
        }

        /// <summary>
        /// Sleep function to disable the registrations
        /// </summary>
        public override void OnSleep()
        {
            base.OnSleep();
            _subscribedWidgets?.ForEach(widget => widget.OnSleep());
        }

        /// <summary>
        /// Sets the content of the drawer
        /// </summary>
        private async Task<bool> SetContentAsync(IList<object> items)
        {
            var hasContent = false;
            // New content always starts collapsed, whatever state the previous content was in.
            IsExtended = false;

            // Create the widget content and extract the secondary widget view models from the context
            if (items is not null && DrawerContext is not null)
            {
                // The second argument tells the builder whether a back history exists, so the main
                // widget can show a back control.
                hasContent = await DrawerContext.BuildMainWidget(InsertMode, _previousItems.Any());
            }

            // If widget view models are present, flag the drawer as ready, else reset and request the drawer to close
            if (hasContent && DrawerContext?.WidgetViewModels?.Any() == true)
            {
                RaiseWidgetReady();
            }
            else
            {
                RaiseDrawerCloseRequested();
            }

            // Subscribe primary widget events for the drawer
            SubscribeWidgets();
            ApplyBackgroundColor();
            
            return hasContent;
        }

        /// <summary>
        /// Each builder's field masks are merged into the shared entity cache, so it loads the
        /// fields every widget needs before any context is created.
        /// </summary>
        private void UpdateEntityCacheFromBuilders(IEnumerable<IWidgetBuilder> builders) 
        { 
            foreach (var b in builders)
            {
                foreach (var kvp in b.EntityCacheFields)
                {
                    string entityType = kvp.Key;
                    FieldList fl = kvp.Value;
                    _entityCache.AddEntityTypeMask(entityType, fl);
                }
            }
        }

        /// <summary>
        /// Create a drawer context from the specified <paramref name="entities"/>
        /// </summary>
        /// <param name="entities">The entities</param>
        /// <param name="pageContext"></param>
        /// <returns></returns>
        private async Task<IDrawerContext> CreateDrawerContextAsync(IList<object> entities, Guid? pageContext = null)
        {
            IDrawerContext drawerContext = null;
            var builders = _workspace.Components.Get<IWidgetBuilder>();
            UpdateEntityCacheFromBuilders(builders);

            var context = new WidgetViewContext( entities, _entityCache, pageContext);

            // Combine entities if the composite builder exists
            var typeGroups = entities.GroupBy(t => t.GetType()).ToList();

            if (typeGroups.Count > 1)
            {
                // Try to find the composite builder
                var compositeBuilder = builders.FirstOrDefault(builder => builder.UniqueId == WidgetBuildersId.Composite);

                if (compositeBuilder is not null)
                {
                    // If found, grab a copy of all supported types
                    var supportedTypes = await compositeBuilder.GetSupportedTypes(context);

                    // Only the groups whose type the composite builder supports are kept, and any
                    // others are dropped from the context. If it supports none, the loop below
                    // runs on the full, unfiltered context instead.
                    if (supportedTypes.Count > 0)
                    {
                        // Create a list of supported entities that matches the builder
                        var supportedEntities = new List<object>();

                        foreach (var group in typeGroups.Where(group =>
                                     supportedTypes.Contains(group.FirstOrDefault()?.GetType())))
                        {
                            group.ForEach(supportedEntities.Add);
                        }

                        context = new WidgetViewContext(supportedEntities, _entityCache, pageContext);

                        return await compositeBuilder.CreateDrawerContextAsync(context, _entityCache);
                    }
                }
            }

            // The first builder that isn't composite and reports support wins, so the order of
            // builders from the workspace decides priority. If none matches, null is returned and
            // the drawer ends up with no content.
            foreach (var builder in builders.Where(builder => builder.UniqueId != WidgetBuildersId.Composite))
            {
                if (await builder.IsSupported(context))
                {
                    // Create the widget context from the specified builder
                    drawerContext = await builder.CreateDrawerContextAsync(context, _entityCache);
                    break;
                }
            }

            return drawerContext;
        }

        private void ApplyBackgroundColor()
        {
            Color? backgroundColor = null;

            // If background colors are specified in the widget view models, take the first one, otherwise use default
            if (DrawerContext is not null)
            {
                // The first widget with a color wins. Widgets without one never override it, and
                // if no widget has one the default resource color applies.
                foreach (var widget in DrawerContext.WidgetViewModels)
                {
                    if (widget.BackgroundColor.HasValue)
                    {
                        backgroundColor = widget.BackgroundColor.Value;
                        break;
                    }
                }
            }

            if (backgroundColor.HasValue)
            {
                BackgroundColor = backgroundColor.Value;
            }
            else
            {
                SetDefaultBackgroundColor();
            }
        }

        /// <summary>
        /// Raise the drawer closed event
        /// </summary>
        /// <param name="updateRequested">Indicates if an update is requested once closed</param>
        internal void RaiseDrawerClosed(bool updateRequested)
        {
            // Closing ends the cache's life and clears both the last selection and the back
            // history. Reopening the same items is therefore not skipped as a duplicate.
            _entityCache?.Dispose();
            _entityCache = null;
            IsExtended = false;
            IsShown = false;
            _lastRequestedItems = new List<object>();
            _previousItems = new Stack<IList<object>>();
            
            // DrawerContext isn't cleared, so the event reports the entities of the content that
            // was just closed.
            DrawerHidden?.Invoke(this, new DrawerHiddenEventArgs { UpdateRequested = updateRequested, Items = DrawerContext?.Entities });
            Application.Current.Trace("Debug", "Drawer closed", string.Empty);
        }

        /// <summary>
        /// Raise the drawer close requested event
        /// </summary>
        private void RaiseDrawerCloseRequested()
        {
            DrawerCloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raise the drawer opened event
        /// </summary>
        internal void RaiseDrawerShown()
        {
            Application.Current.Trace("Debug", "Drawer opened", string.Empty);
            
            IsShown = true;
            DrawerShown?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raise the invalidate layout event
        /// </summary>
        internal void RaiseInvalidateLayout()
        {
            InvalidateLayout?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raise the widget ready event.
        /// </summary>
        private void RaiseWidgetReady()
        {
            WidgetReady?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the drawer's background color
        /// </summary>
        private void SetDefaultBackgroundColor()
        {
            // Throws if the application resources lack the "DrawerBackcolor" key, and this runs
            // from the constructor.
            BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["DrawerBackcolor"];
        }

        /// <summary>
        /// Subscribe to the view model events
        /// </summary>
        private void SubscribeWidgets()
        {
            // Apply all widget view model subscriptions
            if (DrawerContext is not null)
            {
                foreach (var widget in DrawerContext.WidgetViewModels)
                {
                    widget.BackgroundColorChanged += OnWidgetModelBackgroundColorChanged;
                    widget.InvalidateLayout += OnWidgetModelInvalidateLayout;
                    widget.CloseRequested += OnWidgetModelCloseRequested;
                    widget.RequestDrawerState += OnDrawerStateRequested;
                    widget.NavigationRequested += OnNavigationRequested;
                    
                    _subscribedWidgets.Add(widget);
                }
            }
        }

        /// <summary>
        /// Unsubscribe to all widget events
        /// </summary>
        private void UnsubscribeWidgets()
        {
            // The list holds exactly the widgets subscribed to, so handlers come off even after
            // DrawerContext has been replaced or reset.
            foreach (var widget in _subscribedWidgets)
            {
                widget.BackgroundColorChanged -= OnWidgetModelBackgroundColorChanged;
                widget.InvalidateLayout -= OnWidgetModelInvalidateLayout;
                widget.CloseRequested -= OnWidgetModelCloseRequested;
                widget.RequestDrawerState -= OnDrawerStateRequested;
                widget.NavigationRequested -= OnNavigationRequested;
            }

            _subscribedWidgets.Clear();
        }

        #endregion
        #region Event handlers

        public override void OnDeviceDisplayInfoChanged(DisplayInfo displayInfo)
        {
            base.OnDeviceDisplayInfoChanged(displayInfo);
            ScreenHeight = Application.Current.MainPage.Height;
        }

        /// <summary>
        /// Event handler for handling changes in background color
        /// </summary>
        private void OnWidgetModelBackgroundColorChanged(object sender, EventArgs e)
        {
            ApplyBackgroundColor();
        }

        /// <summary>
        /// Event handler for handling widget invalidate layout events
        /// </summary>
        private void OnWidgetModelInvalidateLayout(object sender, EventArgs e)
        {
            RaiseInvalidateLayout();
        }

        /// <summary>
        /// Event handler for handling widget close requests
        /// </summary>
        private void OnWidgetModelCloseRequested(object sender, bool updateRequested)
        {
            // Asks the view to close, then resets the state at once, so the close is not left
            // waiting for the view to call RaiseDrawerClosed.
            RaiseDrawerCloseRequested();
            RaiseDrawerClosed(updateRequested);
        }

        /// <summary>
        /// Event handler for handling widget drawer state requests
        /// </summary>
        private void OnDrawerStateRequested(object sender, DrawerState state)
        {
            RequestState(state);
        }

        private async void OnNavigationRequested(object sender, IList<object> e)
        {
            // The current selection is pushed before the new one is applied. If the new one equals
            // the current one, SetRequestedAsync returns early, yet the push stays and adds a back
            // step.
            _previousItems.Push(_lastRequestedItems);
            await SetRequestedAsync(e, isNavigating: true);
            // Set after the await because SetRequestedAsync leaves CanNavigateBack alone while
            // navigating.
            CanNavigateBack = _previousItems.Count > 0;
        }

        private async Task OnNavigationBackRequested()
        {
            if (!_previousItems.Any()) 
                return;

            // CanNavigateBack is updated before the await, so the back command disables at once
            // when the last entry is popped. This guards against a double tap popping twice.
            var items = _previousItems.Pop();
            CanNavigateBack = _previousItems.Count > 0;
            await SetRequestedAsync(items, isNavigating: true);
        }

        /// <summary>
        /// Destroy the ViewModel
        /// </summary>
        /// <param name="destroying">A flag indicating if the ViewModel is being destroyed</param>
        protected override void Destroy(bool destroying)
        {
            UnsubscribeWidgets();
            base.Destroy(destroying);
        }
        #endregion

    }
}
