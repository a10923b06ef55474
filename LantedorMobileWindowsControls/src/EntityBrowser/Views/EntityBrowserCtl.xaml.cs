using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    using Lantedor.Mobile.Windows.Controls.Controls;
    using Lantedor.Mobile.Windows.Controls.EntityBrowser.Domain;

    [AttachedViewModel(typeof(EntityBrowserCtlViewModel))]
    [XamlFilePath("EntityBrowser/EntityBrowserCtl.xaml")]
    public partial class EntityBrowserCtl : ExtendedContentView
    {
        // The named elements InitializeComponent builds.
        private EntityBrowserCtl ctl;
        private ExtendedGrid _body;
        private SearchView _searchBar;
        private ExtendedListView _entityListView;

        /// <summary>
        /// The control's view model, once it is bound.
        /// </summary>
        private EntityBrowserCtlViewModel Data => BindingContext as EntityBrowserCtlViewModel;

        /// <summary>
        /// Raised when the browser lists another domain.
        /// </summary>
        public event EventHandler CurrentDomainChanged;

        public DomainObject CurrentDomain { get; private set; }

        public bool DelayedSearchIsEnabled { get; set; }

        /// <summary>
        /// Holds no logic itself; behaviour comes from the view model named in AttachedViewModel.
        /// </summary>
        public EntityBrowserCtl()
        {
            // Builds the XAML layout; named elements stay null until this returns.
            InitializeComponent();
        }

        /// <summary>
        /// Lists the entities of the given domain that hold the given text.
        /// </summary>
        public Task SetNewDomainAsync(DomainObject domain, string searchText)
        {
            CurrentDomain = domain;
            CurrentDomainChanged?.Invoke(this, EventArgs.Empty);
            Data.SearchText = searchText;
            return Data.LoadEntitiesAsync();
        }
    }
}
