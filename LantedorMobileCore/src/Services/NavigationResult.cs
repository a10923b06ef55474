/*
 * Wraps Prism navigation outcomes in the core library's result types. The plain class copies
 * Success and Exception from another result. The generic subclass adds a typed Result value
 * alongside those copied fields.
 */
using Lantedor.Mobile.Core.Mvvm;
using Prism.Navigation;

namespace Lantedor.Mobile.Core.Services
{
    internal class NavigationResult : Prism.Navigation.NavigationResult, INavigationResult
    {   
        public NavigationResult()
        {

        }

        public NavigationResult(Prism.Navigation.INavigationResult prismNavigationResult)
        {
            CopyFrom(prismNavigationResult);
        }

        protected void CopyFrom(INavigationResult other)
        {
            // Casting to the Prism interface selects the private overload below instead of calling
            // this one again.
            CopyFrom((Prism.Navigation.INavigationResult)other);
        }

        private void CopyFrom(Prism.Navigation.INavigationResult other)
        {
            // A null source leaves Success and Exception at their base-class defaults.
            if (other != null)
            {
                Success = other.Success;
                Exception = other.Exception;
            }
        }
    }

    internal class NavigationResult<T> : NavigationResult, INavigationResult<T>
    {
        public T Result { get; }

        /// <summary>
        /// When navigationResult is omitted, only Result is set and the outcome fields keep their
        /// defaults.
        /// </summary>
        public NavigationResult(T result, INavigationResult navigationResult = null)
        {
            Result = result;
            CopyFrom(navigationResult);
        }
    }
}
