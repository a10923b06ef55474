/*
 * List view that adds a bindable keyboard-dismiss-on-scroll flag (default true), a bindable
 * long-press command (default null) and a scroll-to-top request. ScrollToTop only raises
 * ScrollToTopRequested, so any scrolling happens in a subscribed handler. With no subscriber, the
 * call does nothing.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedListView : ListView
    {
        public static readonly BindableProperty KeyboardDismissOnScrollProperty = BindableProperty.Create(
            nameof(KeyboardDismissOnScroll),
            typeof(bool), typeof(ExtendedListView),
            true,
            BindingMode.OneWay);

        public bool KeyboardDismissOnScroll
        {
            get => (bool) GetValue(KeyboardDismissOnScrollProperty);
            set => SetValue(KeyboardDismissOnScrollProperty, value);
        }

        public event EventHandler ScrollToTopRequested;

        public static readonly BindableProperty ItemLongPressCommandProperty = BindableProperty.Create(
            nameof(ItemLongPressCommand),
            typeof(ICommand), typeof(ExtendedListView), defaultValue: null,
            BindingMode.OneWay);

        public ICommand ItemLongPressCommand
        {
            get => (ICommand) GetValue(ItemLongPressCommandProperty);
            set => SetValue(ItemLongPressCommandProperty, value);
        }
       
        public ExtendedListView()
        {
        }
        
        /// <summary>
        /// Lets subclasses choose a caching strategy by passing it straight to the base ListView
        /// constructor.
        /// </summary>
        protected ExtendedListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
       

        public void ScrollToTop()
        {
            ScrollToTopRequested?.Invoke(this, EventArgs.Empty);
        }

    }
}
