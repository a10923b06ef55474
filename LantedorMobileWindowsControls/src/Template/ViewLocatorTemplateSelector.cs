/*
 * Picks a view for a view model by the model's exact runtime type, using mappings registered with
 * AddMapping. Each mapped view type gets one cached DataTemplate that builds a fresh view through
 * its parameterless constructor. When that view receives a non-null binding context, it is
 * registered with the view model helper. If the view model also holds a page-navigation-aware
 * navigation service, the view is registered with that service on the main thread.
 */
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Template
{
    /// <summary>
    /// Selects view corresponding to a view model in a specific context.
    /// </summary>
    public class ViewLocatorTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Keyed by the concrete view model type, so the base types and interfaces of an item do
        /// not match.
        /// </summary>
        protected Dictionary<Type, Type> Mappings { get; } = new Dictionary<Type, Type>();

        private readonly Dictionary<Type, DataTemplate> templates = new Dictionary<Type, DataTemplate>();

        public ViewLocatorTemplateSelector()
        {

        }

        /// <summary>
        /// Duplicate view model types are rejected with ArgumentException, so call RemoveMapping
        /// first to remap a type.
        /// </summary>
        public virtual void AddMapping(Type viewModelType, Type viewType)
        {
            if (Mappings.TryGetValue(viewModelType, out Type viewTypeAlreadyMatched))
            {
                string message = $"View Model type {viewModelType} already exists in the dictionary. It is bound to {viewTypeAlreadyMatched}";
                throw new ArgumentException(nameof(viewModelType), message);
            }

            Mappings.Add(viewModelType, viewType);
        }

        public virtual void RemoveMapping(Type viewModelType)
        {
            // Missing keys are ignored. The cached template for the old view type stays in the
            // template cache and is reused if that view is mapped again.
            Mappings.Remove(viewModelType);
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Item must not be null. Unmapped types return null from this method.
            var itemType = item.GetType();

            if (Mappings.TryGetValue(itemType, out Type viewType))
            {
                // https://docs.microsoft.com/en-us/xamarin/xamarin-forms/app-fundamentals/templated-view
                if (!templates.TryGetValue(viewType, out DataTemplate template))
                {
                    // Several view model types mapped to the same view share this template,
                    // because the cache is keyed by view type.
                    template = new DataTemplate(() =>
                    {
                        var viewInstance = Activator.CreateInstance(viewType);
                        if (viewInstance is BindableObject bindable)
                        {
                            // Runs on every binding context change, so a view reused with new view
                            // models registers again each time.
                            bindable.BindingContextChanged += (sender, args) =>
                            {
                                object context = bindable.BindingContext;
                                if (context == null)
                                {
                                    return;
                                }

                                ViewModelHelper.RegisterView(context as ViewModelBase, viewInstance as Element);

                                Type viewModelType = context.GetType();
                                FieldInfo[] fields = viewModelType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                                // Takes the first field whose declared type can hold an
                                // INavigationService, which also matches fields typed as object.
                                // GetFields returns fields in no guaranteed order.
                                FieldInfo firstNavigationParam = fields.FirstOrDefault(x => x.FieldType.IsAssignableFrom(typeof(INavigationService)));

                                if (firstNavigationParam != null)
                                {
                                    object fieldValue = firstNavigationParam.GetValue(context);
                                    if (fieldValue is IPageNavigationAware pageNavigation)
                                    {
                                        // Registration is posted to the main thread, so it happens after the
                                        // view's binding context is set, not before.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            pageNavigation.RegisterView(viewInstance as View);
                                        });
                                    }
                                }
                            };
                        }

                        return viewInstance;
                    });
                    templates.Add(viewType, template);
                }

                return template;
            }

            return null;
        }
    }
}
