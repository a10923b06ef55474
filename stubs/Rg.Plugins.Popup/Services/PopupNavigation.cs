// A stand-in for Rg.Plugins.Popup on this machine: the one popup stack of the application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly Lazy<IPopupNavigation> s_instance = new Lazy<IPopupNavigation>(() => new PopupNavigationImpl());

        public static IPopupNavigation Instance => s_instance.Value;
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public event EventHandler<PopupNavigationEventArgs> Popped;

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        /// <summary>
        /// The animate argument is ignored and the task completes at once, unlike Rg.Plugins.Popup,
        /// which shows the page through the platform and plays its animation first.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Contains(page))
                throw new InvalidOperationException("The page has already been pushed");

            // Shown over the application, so it takes the application's resources.
            page.Parent = Application.Current;
            page.SendAppearingAnimationBegin();
            _popupStack.Add(page);
            page.SendAppearingAnimationEnd();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            var page = _popupStack.LastOrDefault();
            if (page == null)
                throw new IndexOutOfRangeException("No page available to pop");

            return RemovePageAsync(page, animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_popupStack.Contains(page))
                throw new InvalidOperationException("The page has not been pushed yet or has been removed already");

            page.SendDisappearingAnimationBegin();
            _popupStack.Remove(page);
            page.SendDisappearingAnimationEnd();
            page.Parent = null;
            Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            return Task.CompletedTask;
        }
    }
}
