/*
 * A side-menu entry that either stands alone, built from a title and icon, or mirrors a workspace
 * page, and can hold child entries. Selection, highlight, expansion and item count are bindable
 * through SetProperty from the Bindable base. CanExpand starts from the source: a page group is
 * expandable at once, and a plain entry becomes expandable only once AddSubSection adds a child.
 * Dispose drops the child list, so no sub-section may be added afterwards.
 */
using System;
using System.Collections.Generic;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.Application.Pages.Menu {
    public class SideMenuOption : Bindable, ISideMenuItem, IDisposable {

        #region Public Properties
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

        /// <inheritdoc cref="ISideMenuItem.IsExpanded"/>
        public bool IsExpanded {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        private bool _isExpanded;
        /// <inheritdoc cref="ISideMenuItem.ItemCount"/>
        public int ItemCount {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value);
        }

        private int _itemCount;
        /// <inheritdoc cref="ISideMenuItem.CommandParameter"/>
        public object CommandParameter { get; private set; }

        /// <see cref="IPage.Id"/>
        public Guid Id { get; private set; }
        /// <see cref="IPage.Title"/>
        public string Title { get; set; }
        /// <summary>Sub <see cref="SideMenuOption"/> of this item.</summary>
        public List<SideMenuOption> SubSections { get; private set; }
        /// <inheritdoc cref="ISideMenuItem.CanExpand"/>
        public bool CanExpand { get; private set; }
        /// <see cref="IPage.Priority"/>
        public int Priority { get; }
        /// <see cref="IPage.IsRoot"/>
        public bool IsRoot { get; internal set; }

        /// <see cref="BaseContext.ItemCountProviderServiceType"/>
        internal Type ItemCountProviderServiceType { get; private set; }
        #endregion

        #region Constructors
        /// <summary>Creates a <see cref="SideMenuOption"/> from simple <see cref="string"/> and <see cref="Icons"/>s.</summary>
        public SideMenuOption(string title, Icons iconSource, int priority, bool isHighlighted = false) {
            // Guid.Empty marks an entry with no backing page, whereas the page constructor copies
            // the page's UniqueId.
            Id = Guid.Empty;
            IsHighlighted = isHighlighted;
            Title = title;
            Icon = iconSource;
            Priority = priority;
            // Only AddSubSection can later make this entry expandable.
            CanExpand = false;
            SubSections = new List<SideMenuOption>();
        }

        /// <summary><see cref="SideMenuOption"/> constructor from a <see cref="IPage"/>.</summary>
        public SideMenuOption(IPage page) {
            // Page values are read once here and not read again, so later changes to the page do
            // not reach this entry. IsHighlighted is left at false.
            Id = page.UniqueId;
            Title = page.Title;
            Icon = page.Image;
            Priority = page.Priority;
            ItemCountProviderServiceType = page.PageItemCountProviderServiceType;
            // A page group counts as expandable even while SubSections is still empty.
            CanExpand = page is IPageGroup;
            SubSections = new List<SideMenuOption>();
        }
        #endregion

        /// <summary>
        /// After this call SubSections is null, so AddSubSection would throw on its Contains call.
        /// </summary>
        public void Dispose() => SubSections = null;

        public void AddSubSection(SideMenuOption section) {
            // Duplicates are skipped as judged by List.Contains, so adding the same option twice
            // leaves one entry.
            if (!SubSections.Contains(section)) {
                SubSections.Add(section);
            }
            // Recomputed on every call. Because the list holds at least one item after any call,
            // CanExpand ends up true even when the section was already present.
            CanExpand = SubSections.Count > 0;
        }
    }
}
