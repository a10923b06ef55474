// A stand-in for Prism.Core on this machine: finds and makes the view model of a view.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> s_typeFactories = new Dictionary<string, Type>();

        private static Func<object, Type, object> s_defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        /// <summary>
        /// By convention the view model of X.Views.NamePage is X.ViewModels.NamePageViewModel (a
        /// view named ...View takes ...ViewModel) in the view's assembly.
        /// </summary>
        private static readonly Func<Type, Type> s_defaultViewTypeToViewModelTypeResolver = viewType =>
        {
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}{1}, {2}", viewName, suffix, viewType.Assembly.FullName);
            return Type.GetType(viewModelName);
        };

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            s_defaultViewModelFactory = viewModelFactory;
        }

        public static void Register(string viewTypeName, Type viewModelType)
        {
            s_typeFactories[viewTypeName] = viewModelType;
        }

        /// <summary>
        /// Makes the view model of the view, if it has one, and hands both to the callback.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewType = view.GetType();
            if (!s_typeFactories.TryGetValue(viewType.ToString(), out var viewModelType))
                viewModelType = s_defaultViewTypeToViewModelTypeResolver(viewType);

            if (viewModelType == null)
                return;

            var viewModel = s_defaultViewModelFactory(view, viewModelType);
            setDataContextCallback(view, viewModel);
        }
    }
}
