/*
 * Provides the behaviour shared by page and view view models. Each construction reports an
 * analytics event with device details gathered once by the static constructor, and subscribes to
 * display changes to keep IsLandscape current. Prism's navigation and initialization interfaces
 * are implemented explicitly and forwarded, with converted parameters, to virtual methods;
 * exceptions are traced, not thrown. Child view models are found by walking the element registered
 * for this instance in ViewModelHelper. The generic subclass adds a model whose property changes
 * are re-raised here and which is paused and resumed with navigation and sleep.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Essentials;
using DependencyService = Xamarin.Forms.DependencyService;

namespace Lantedor.Mobile.Core.Mvvm
{
    public abstract class ViewModelBase<TModel> : ViewModelBase
        where TModel : IModel
    {
        #region Properties

        /// <summary>
        /// Set once in the constructor and reset to default by Destroy(bool).
        /// </summary>
        protected TModel Model { get; private set; }

        #endregion

        #region Constructor

        public ViewModelBase()
        {
            // Subscribes before resuming, so changes the model raises on resume already reach this
            // view model. Resuming here covers the first arrival.
            Model = GetModel<TModel>();

            if (Model != null)
            {
                Model.PropertyChanged += OnModelPropertyChanged;
            }

            Model?.Resume();
        }

        #endregion

        #region Methods

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            Model?.Pause();
            await base.OnNavigatedFrom(parameters);
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            // Only a return to an existing instance resumes here. A first arrival was already
            // resumed by the constructor, so the model is not resumed twice in a row.
            if (parameters.IsNavigatingBack)
            {
                Model?.Resume();
            }

            await base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Sleep pauses after the base handler and resume runs before it, so the model is active
        /// whenever the base hooks run.
        /// </summary>
        public override void OnSleep()
        {
            base.OnSleep();
            Model?.Pause();
        }

        public override void OnResume()
        {
            Model?.Resume();
            base.OnResume();
        }

        /// <summary>
        /// Unsubscribes before disposing, so nothing the model raises while disposing is re-raised
        /// here. Clearing Model turns later Model?. calls into no-ops for reference-type models.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                if (Model != null)
                {
                    Model.PropertyChanged -= OnModelPropertyChanged;
                }

                Model?.Dispose();
                Model = default;
            }

            base.Destroy(destroying);
        }

        protected virtual void OnModelPropertyChanged(string? propertyName)
        {
        }

        /// <summary>
        /// Re-raises the model's property name as this view model's own change, so bindings to a
        /// property of the same name here refresh. Null args pass a null name.
        /// </summary>
        private void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            RaisePropertyChanged(args?.PropertyName);
            OnModelPropertyChanged(args?.PropertyName);
        }

        /// <summary>
        /// The InstanceResolver&lt;T&gt; instance becomes T through a conversion defined on that
        /// type.
        /// </summary>
        private T GetModel<T>()
        {
            return new InstanceResolver<T>();
        }

        #endregion
    }

    public abstract class ViewModelBase : Bindable,
                                          IViewModel,
                                          IDestructible,
                                          ISuspendAware,
                                          INavigationAware,
                                          INavigatedAware,
                                          IInitializeAsync,
                                          ISystemGoBackAware,
                                          IConnectionAware,
                                          Prism.Navigation.INavigationAware,
                                          Prism.Navigation.IInitializeAsync,
                                          Prism.AppModel.IPageLifecycleAware
    {
        #region Constants

        private const string LantedorMobileNamespace = "Lantedor.Mobile.";

        #endregion

        #region Fields

        private readonly IDeviceDisplayInfoService _deviceDisplayInfo;
        private bool _isBusy;
        private bool _isLandscape;

        /// <summary>
        /// Shared by every instance. It stays null if the static constructor catches an error, and
        /// is then passed to TrackEvent as null.
        /// </summary>
        private static readonly Dictionary<string, string> s_deviceProperties;

        #endregion

        #region Properties

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Gets whether the current device display is rotate to landscape mode or not.
        /// </summary>
        public bool IsLandscape
        {
            get => _isLandscape;
            set => SetProperty(ref _isLandscape, value);
        }

        #endregion

        #region Constructor

        static ViewModelBase()
        {
            try
            {
                var info = CrossDeviceInfo.Current;

                // Phone joins manufacturer and model with a double quote, then adds IsDevice:
                // manufacturer M, model X and IsDevice true give M"X - True.
                s_deviceProperties = new Dictionary<string, string>
                {
                    { "Phone", info.Manufacturer + "\"" + info.Model + " - " + info.IsDevice },
                    { "Version", info.Version },
                    { "AppVersion", info.AppVersion + " - " + info.AppBuild },
                    { "DeviceName", info.DeviceName },
                    { "VersionNumber", info.VersionNumber.ToString() }
                };
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error occured while extracting device properties", ex: e);
            }
        }

        /// <summary>
        /// Every construction sends one analytics event named after the type, with the
        /// "Lantedor.Mobile." prefix removed. For example, Lantedor.Mobile.Shop.CartViewModel is sent
        /// as Shop.CartViewModel.
        /// </summary>
        protected ViewModelBase()
        {
            // Analytics failures are traced and swallowed, so construction always goes on to
            // subscribe for display changes.
            try
            {
                var fullName = GetType().FullName;
                if (fullName != null && fullName.StartsWith(LantedorMobileNamespace))
                {
                    fullName = fullName.Remove(0, LantedorMobileNamespace.Length);
                }

                // When no IAnalyticsService is registered, DependencyService.Get yields null and
                // no event is sent.
                var analyticsService = DependencyService.Get<IAnalyticsService>();
                analyticsService?.TrackEvent(fullName, s_deviceProperties);
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error occured while creating ViewModel", e, this);
            }

            // The handler keeps this instance reachable from the display service until
            // Destroy(bool) removes it.
            _deviceDisplayInfo = DependencyService.Get<IDeviceDisplayInfoService>();

            if (_deviceDisplayInfo != null)
            {
                _deviceDisplayInfo.DisplayInfoChanged += OnDeviceDisplayInfoChanged;
            }
        }

        /// <summary>
        /// This method must be overrident by the view model that requires to receive some data comming 
        /// from a GoBack action() on an Android back button pressed on the view.
        /// </summary>
        /// <returns>Navigation parameters to be passed to the GoBack action.</returns>
        public virtual NavigationParameters GetSystemGoBackParameters() => null;

        /// <summary>
        /// Exceptions from Destroy(bool) overrides are written to the console and swallowed;
        /// finalization is suppressed either way.
        /// </summary>
        public void Destroy()
        {
            try
            {
                Destroy(destroying: true);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            GC.SuppressFinalize(this);
        }

        #region IViewModel methods

        /// <summary>
        /// Gets the children objects (<see cref="VisualElement"/>, <see cref="View"/>).
        /// </summary>
        protected virtual IEnumerable<T?> GetChildren<T>(bool onlyReturnViewModels = true) where T : class
        {
            // Starts from the element registered for this view model. For a ContentView the walk's
            // child root is its Content, otherwise the view itself; with no registered view the
            // sequence is empty.
            var view = ViewModelHelper.GetView(this);
            if (view == null)
            {
                yield break;
            }

            Element childElement = view;
            if (view is ContentView contentView)
            {
                childElement = contentView.Content;
            }

            foreach (var childViewModel in GetChildren<T?>(view, childElement, onlyReturnViewModels))
            {
                yield return childViewModel;
            }
        }

        protected IEnumerable<T?> GetChildren<T>(Element parentElement, Element childElement, bool onlyReturnViewModels = true) where T : class
        {
            if (parentElement == null ||
                childElement == null)
            {
                yield break;
            }

            // One set serves both branches, so each object is yielded once even if it is the
            // binding context of several elements or also a matching element. For example, two
            // labels bound to the same child view model yield it once.
            var processed = new HashSet<object>();

            var parentBindingContext = parentElement.BindingContext;
            var children = ElementExtension.FindElementChildren<Element>(parentElement, childElement, null);
            foreach (var child in children)
            {
                var childContext = child.BindingContext;
                if (childContext is T childViewModel)
                {
                    // Skipping the parent's own binding context keeps a view model from returning,
                    // and so notifying or destroying, itself.
                    if (!ReferenceEquals(parentBindingContext, childViewModel) && processed.Add(childViewModel))
                    {
                        yield return childViewModel;
                    }
                }

                if (!onlyReturnViewModels)
                {
                    if (child is T childT && processed.Add(childT))
                    {
                        yield return childT;
                    }
                }
            }
        }

        #endregion

        #region IInitializeAsync methods

        /// <summary>
        /// Converts Prism's parameters to the internal type and traces any exception, so it is not
        /// propagated to Prism.
        /// </summary>
        async Task Prism.Navigation.IInitializeAsync.InitializeAsync(Prism.Navigation.INavigationParameters parameters)
        {
            try
            {
                await InitializeAsync(parameters.ToInternalNavigationParameters());
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Errors occured while InitializeAsync", ex: ex);
            }
        }

        #endregion

        #region INavigatedAware methods

        /// <summary>
        /// Being async void, callers cannot await these handlers or observe their exceptions, so
        /// each one catches and traces its own errors.
        /// </summary>
        async void Prism.Navigation.INavigatedAware.OnNavigatedFrom(Prism.Navigation.INavigationParameters parameters)
        {
            try
            {
                await OnNavigatedFrom(parameters.ToInternalNavigationParameters());
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Errors occured while OnNavigatedFrom", ex: ex);
            }
        }

        async void Prism.Navigation.INavigatedAware.OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            try
            {
                await OnNavigatedTo(parameters.ToInternalNavigationParameters());
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Errors occured while OnNavigatedTo", ex: ex);
            }
        }

        #endregion

        #region INavigationAware methods

        /// <summary>
        /// Leaving a view model clears IsBusy; overrides that skip the base lose this.
        /// </summary>
        public virtual Task OnNavigatedFrom(NavigationParameters parameters)
        {
            IsBusy = false;
            return Task.CompletedTask;
        }

        public virtual Task OnNavigatedTo(NavigationParameters parameters) => Task.CompletedTask;

        #endregion

        #region IInitializeAsync methods

        public virtual Task InitializeAsync(NavigationParameters parameters) => Task.CompletedTask;

        #endregion

        #region IConnectionAware methods

        /// <summary>
        /// Any change of connectivity, up or down, ends a busy state.
        /// </summary>
        public virtual void OnConnected(ConnectionInfo info)
        {
            IsBusy = false;
        }

        public virtual void OnDisconnected()
        {
            IsBusy = false;
        }
        #endregion

        #region ISuspendAware methods

        public virtual void OnSleep()
        {
        }

        public virtual void OnResume()
        {
        }

        #endregion

        #region ISystemGoBackAware methods

        public virtual bool OnAndroidBackButtonPressed() => false;

        #endregion

        #region Device Display event management

        private void OnDeviceDisplayInfoChanged(object sender, DisplayInfo e)
        {
            // Only crossings between landscape and any other orientation count. Portrait to
            // portrait is ignored; portrait to landscape sets IsLandscape true and calls the
            // virtual hook once.
            bool isLandscape = e.Orientation == DisplayOrientation.Landscape;
            if (isLandscape != IsLandscape)
            {
                IsLandscape = isLandscape;
                OnDeviceDisplayInfoChanged(e);
            }
        }

        /// <summary>
        /// Override to react to orientation changes; it is called only when IsLandscape has just
        /// changed.
        /// </summary>
        public virtual void OnDeviceDisplayInfoChanged(DisplayInfo displayInfo)
        {
        }

        #endregion

        #region IPageLifecycle

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {

        }

        #endregion

        /// <summary>
        /// Teardown order is: unsubscribe, destroy the registered view via ViewModelHelper, then
        /// destroy child destructibles.
        /// </summary>
        protected virtual void Destroy(bool destroying)
        {
            if (destroying)
            {
                try
                {
                    if (_deviceDisplayInfo != null)
                    {
                        _deviceDisplayInfo.DisplayInfoChanged -= OnDeviceDisplayInfoChanged;
                    }

                    ViewModelHelper.DestroyView(this);

                    // Destroy the children (except Pages)
                    foreach (var child in GetChildren<IDestructible>(onlyReturnViewModels: false).Where(x => !x.IsDestroyed && !(x is Page)))
                    {
                        // Don't destroy our child's parent dude
                        if (!ReferenceEquals(ViewModelHelper.GetParentPageViewModel(this), child))
                        {
                            // Only children not yet destroyed, not Pages, and not this view
                            // model's parent page view model reach here.
                            child.Destroy();
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure partway through leaves the later steps undone and is only traced.
                    Application.Current.Trace("Error occured while destroying ViewModel", e, this);
                }
                finally
                {
                    // Marked destroyed even after a failure, so later destroy passes that filter
                    // on IsDestroyed skip it.
                    IsDestroyed = true;
                }
            }
        }

        #endregion
    }
}
