/*
 * A side-menu entry that runs an asynchronous action when chosen instead of standing for a page.
 * Icon, selection and highlight state are set through SetProperty from the Bindable base. The
 * action and priority are fixed at construction, and the title can be changed later.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Application.Pages.Menu {
    public class SideMenuFunction : Bindable, ISideMenuItem {
        #region Binding properties        
        public Icons Icon {
            get { return _icons; }
            set { SetProperty(ref _icons, value); }
        }
        private Icons _icons;

        /// <inheritdoc cref="ISideMenuItem.IsSelected"/>
        public bool IsSelected {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        private bool _isSelected;

        /// <inheritdoc cref="ISideMenuItem.IsHighlighted"/>
        public bool IsHighlighted {
            get => _isHighlighted;
            set => SetProperty(ref _isHighlighted, value);
        }

        private bool _isHighlighted = false;
        #endregion
        /// <summary>
        /// Stored exactly as passed and never checked, so a null function is kept as null. Only the
        /// constructor can assign it.
        /// </summary>
        public Func<Task> Function { get; private set; }
        public string Title { get; set; }
        public int Priority { get; }

        public SideMenuFunction(string title, Icons iconSource, int priority, Func<Task> function, bool isHighlighted = false) {
            Function = function;
            // Goes through the property setter like Icon below. IsSelected is never set here, so
            // it starts false.
            IsHighlighted = isHighlighted;
            Title = title;
            Icon = iconSource;
            Priority = priority;
        }
    }
}
