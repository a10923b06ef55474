using System.Collections.Generic;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Pushes a view model into the BindingContext of a target element through a OneWayToSource
    /// binding, which takes the view model from the element that declares it.
    /// </summary>
    public class ViewModelBinding : BindableObject
    {
        private object _sourceViewModel;
        private bool _wasBindingSet;

        public static readonly BindableProperty BindingTargetProperty
            = BindableProperty.Create(
                propertyName: nameof(BindingTarget), returnType: typeof(BindableObject), declaringType: typeof(ViewModelBinding),
                propertyChanged: OnBindingTargetPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public BindableObject BindingTarget
        {
            get => (BindableObject)GetValue(BindingTargetProperty);
            set => SetValue(BindingTargetProperty, value);
        }

        public string PropertyName { get; set; }

        private static void OnBindingTargetPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ViewModelBinding vm)
            {
                vm.OnBindingTargetChanged();
            }
        }

        // depending on how ViewModelBinding is instanced, it is possible, that the BindingContext set by the
        // the creating layout is not set, when viewModelBinding.BindingContext changes.
        // This method makes sure, that the ViewModelBinding is correctly set up in that case as well.
        private void OnBindingContextBindingContextChanged(object sender, System.EventArgs e)
        {
            if (sender is BindableObject bindable && bindable.BindingContext != null)
            {
                bindable.BindingContextChanged -= OnBindingContextBindingContextChanged;
                _sourceViewModel = bindable.BindingContext;
                SetBinding();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // note: BindingContext will be the element the ViewModelBinding is attached/declared on.
            // so if we have a bindable -> the BindingContext itself has already a BindingContext (e.g. a layout is bound to a ViewModel, and the ViewModelBinding is declared in the layout, the ViewModelBinding will have a BindingContext already)
            if (BindingContext is BindableObject bindable)
            {
                if (bindable.BindingContext == null)
                {
                    // BindingContext of bindable is null (the layout was not already bound to the ViewModel).
                    // In this case we will need to do early exit here, and wait until bindable's BindingContext changes, before proceeding
                    bindable.BindingContextChanged += OnBindingContextBindingContextChanged;
                }
                else
                {
                    // bindable's BindingContext (which is ViewModel's instance, as we are about to assume) IS set, so we can continue as usual
                    _sourceViewModel = bindable.BindingContext;
                    SetBinding();
                }
            }
        }

        private void OnBindingTargetChanged()
        {
            SetBinding();
        }

        private void SetBinding()
        {
            // to clarify the arrangement:
            // * we need a ViewModelperty target object (BindingTarget) with BindingContext already set
            // * we need a BindingTarget object, on which we need the BindingContext to be eventually set.

            // so we can only proceed, if BindingTarget is not null and the ViewModel was already set in the BindingContext
            // of this ViewModelBinding. Otherwise we will bail fast here.
            if (BindingTarget != null && _sourceViewModel != null && !_wasBindingSet)
            {
                // our starting point, BindingTarget, has now a reachable ViewModel from where we can create the needed Binding
                var binding = new Binding
                {
                    Path = PropertyName,
                    Mode = BindingMode.OneWayToSource,
                    Source = _sourceViewModel
                };

                // and eventually apply the newly created Binding to the BindingTarget
                BindingTarget.SetBinding(BindableObject.BindingContextProperty, binding);

                // set marker, that no additional binding for the target is needed.
                _wasBindingSet = true;
            }
        }
    }

    /// <summary>
    /// A process-wide registry mapping each view model to its view. Entries are removed only in
    /// DestroyView, so a view model that is never destroyed keeps its view alive.
    /// </summary>
    public static class ViewModelHelper
    {
        /// <summary>
        /// Reverse lookups from view to view model scan this dictionary linearly and use
        /// Element.Equals.
        /// </summary>
        private static readonly Dictionary<ViewModelBase, Element> s_viewModelViews = new Dictionary<ViewModelBase, Element>();

        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached(
                "AutowireViewModel",
                typeof(bool?),
                typeof(ViewModelHelper),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: OnAutowireViewModelPropertyChanged
            );

        public static readonly BindableProperty ViewModelBindingProperty = BindableProperty.CreateAttached(
            propertyName: "ViewModelBinding",
            returnType: typeof(ViewModelBinding),
            declaringType: typeof(ViewModelHelper),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: OnViewModelBindingPropertyChanged);

        private static void OnViewModelBindingPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable != null && newvalue is ViewModelBinding viewModelBinding)
            {
                viewModelBinding.BindingTarget = bindable;
            }
        }

        private static void OnAutowireViewModelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is bool autowireViewModel)
            {
                // A null value is ignored here, so the Prism locator setting is cleared only
                // through SetAutowireViewModel.
                ViewModelLocator.SetAutowireViewModel(bindable, autowireViewModel);
            }
        }

        #region Properties

        /// <summary>
        /// Destroys the view that is associated
        /// </summary>
        /// <param name="viewwModel"></param>
        public static void DestroyView(ViewModelBase viewwModel)
        {
            if (s_viewModelViews.TryGetValue(viewwModel, out var view))
            {
                // Pages and views that are already destroyed are skipped, but the entry is removed
                // in every case.
                if (view is IDestructible viewDestructible && !viewDestructible.IsDestroyed && !(view is Page))
                {
                    viewDestructible.Destroy();
                }
            }

            s_viewModelViews.Remove(viewwModel);
        }

        /// <summary>
        /// Gets the page from the <see cref="ViewModelBase"/> instance.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public static Page GetPage(this PageViewModelBase viewModel)
        {
            return GetView(viewModel) as Page;
        }

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> from the given instance of <see cref="Page"/>.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static PageViewModelBase GetPageviewModel(Page page)
        {
            return GetViewModel(page) as PageViewModelBase;
        }

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance from any given instance of <see cref="Element"/>.
        /// </summary>
        public static PageViewModelBase GetParentPageViewModel(this Element view)
        {
            // Climbs Parent links until it reaches a Page, then looks that page up in the
            // registry. It returns null if there is no parent or the page is not registered.
            if (view?.Parent != null)
            {
                if (view.Parent is Page page)
                {
                    foreach (var viewModelView in s_viewModelViews)
                    {
                        if (viewModelView.Value.Equals(page))
                        {
                            return viewModelView.Key as PageViewModelBase;
                        }
                    }
                }
                else
                {
                    return GetParentPageViewModel(view.Parent);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance from a given ViewModel instance.
        /// </summary>
        public static PageViewModelBase GetParentPageViewModel(ViewModelBase viewModel)
        {
            if (viewModel is PageViewModelBase pageVM)
            {
                return pageVM;
            }

            var view = GetView(viewModel);

            return GetParentPageViewModel(view);
        }

        /// <summary>
        /// Gets a view from a given ViewModel instance.
        /// </summary>
        public static Element GetView(ViewModelBase viewModel)
        {
            if (s_viewModelViews.TryGetValue(viewModel, out var view))
            {
                return view;
            }

            return null;
        }

        /// <summary>
        /// Gets the ViewModel from a given view name.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ViewModelBase GetViewModel(Element view)
        {
            foreach (var viewModelView in s_viewModelViews)
            {
                if (viewModelView.Value.Equals(view))
                {
                    return viewModelView.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the read-only dictionary of registered views.
        /// </summary>
        /// <returns>A new read-only instance of the <see cref="ViewModelHelper.s_viewModelViews"/> property.</returns>
        public static System.Collections.ObjectModel.ReadOnlyDictionary<ViewModelBase, Element> GetRegisteredViews()
        {
            // This is a read-only wrapper over the live dictionary, not a snapshot, so later
            // registrations show through it.
            return new System.Collections.ObjectModel.ReadOnlyDictionary<ViewModelBase, Element>(s_viewModelViews);
        }

        #endregion

        public static void RegisterView(ViewModelBase viewModel, Element view)
        {
            // The first registration wins; registering a view model a second time with another
            // view is ignored. Null arguments are ignored as well.
            if (viewModel != null &&
                view != null &&
                !s_viewModelViews.ContainsKey(viewModel))
                s_viewModelViews.Add(viewModel, view);
        }

        /// <summary>
        /// Gets the auto wire ViewModel value from the bindable object.
        /// </summary>
        /// <param name="bindable">Bindable object.</param>
        public static bool? GetAutowireViewModel(BindableObject bindable)
        {
            var autowireViewModel = ViewModelLocator.GetAutowireViewModel(bindable);

            return autowireViewModel;
        }


        /// <summary>
        /// Sets the auto wire ViewModel value on the bindable object.
        /// </summary>
        /// <param name="bindable">Bindable object</param>
        /// <param name="value">Auto wire ViewModel value</param>
        /// <remarks>
        /// If set, overrides the value of the autowire ViewModelLocator.
        /// </remarks>
        public static void SetAutowireViewModel(BindableObject bindable, bool? value)
        {
            ViewModelLocator.SetAutowireViewModel(bindable, value);
        }

        /// <summary>
        /// Gets the ViewModelBinding on the BindableObject
        /// </summary>
        /// <returns>The ViewModelBinding</returns>
        /// <param name="bindable">Bindable.</param>
        public static ViewModelBinding GetViewModelBinding(BindableObject bindable)
        {
            return (ViewModelBinding)bindable.GetValue(ViewModelBindingProperty);
        }

        /// <summary>
        /// Sets the ViewModelBinding on the <see cref="BindableObject"/>.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="value"></param>
        public static void SetViewModelBinding(BindableObject bindable, ViewModelBinding value)
        {
            bindable.SetValue(ViewModelBindingProperty, value);
        }
    }
}
