using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ExtendedContentView
    {
        /// <summary>
        /// Two-way so a tap-driven or bound change flows back to the view model; default false
        /// keeps the filter icon hidden until a binding turns it on.
        /// </summary>
        public static BindableProperty ShowFilterProperty =
            BindableProperty.Create(nameof(ShowFilter), typeof(bool), typeof(SearchView), false, BindingMode.TwoWay);

        /// <summary>
        /// Bound two-way to the inner search bar's Text, so typing updates the bound source;
        /// default is an empty string, not null.
        /// </summary>
        public static BindableProperty SearchStringProperty =
            BindableProperty.Create(nameof(SearchString), typeof(string), typeof(SearchView), "", BindingMode.TwoWay);

        /// <summary>
        /// Run when the filter icon is tapped; with null, the tap has no command to run.
        /// </summary>
        public static BindableProperty FilterCommandProperty =
            BindableProperty.Create(nameof(FilterCommand), typeof(ActionCommand), typeof(SearchView), null, BindingMode.TwoWay);

        public static BindableProperty SearchCommandProperty =
            BindableProperty.Create(nameof(SearchCommand), typeof(ActionCommand), typeof(SearchView), null, BindingMode.TwoWay);

        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        public bool ShowFilter
        {
            get { return (bool)GetValue(ShowFilterProperty); }
            set { SetValue(ShowFilterProperty, value); }
        }

        public ActionCommand FilterCommand
        {
            get { return (ActionCommand)GetValue(FilterCommandProperty); }
            set { SetValue(FilterCommandProperty, value); }
        }

        public ActionCommand SearchCommand
        {
            get { return (ActionCommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        /// <summary>
        /// The text searched: the one in the search field.
        /// </summary>
        public string SearchText
        {
            get => SearchString;
            set => SearchString = value;
        }

        /// <summary>
        /// The properties of the entities that the text is searched in.
        /// </summary>
        public IList<string> SearchableProperties { get; set; }

        public bool AllPropertiesCheckBoxIsChecked { get; set; }

        public bool IsChecked { get; set; }

        public ICommand OnChangePropertiesCommand { get; set; }

        public ICommand OnBackCommand { get; set; }

        /// <summary>
        /// InitializeComponent must run first so the x:Reference bindings to this control resolve.
        /// </summary>
        public SearchView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the focus from the search field, which hides the keyboard.
        /// </summary>
        public void UnFocus()
        {
            _searchBar.Unfocus();
        }

        /// <summary>
        /// Closes the search: the field loses the focus and the bar hides.
        /// </summary>
        public void ForceClose()
        {
            UnFocus();
            IsVisible = false;
        }

        /// <summary>
        /// Hides the search bar, faded out when animated, its text cleared when asked.
        /// </summary>
        public async Task HideAsync(bool animated, bool clearText)
        {
            if (clearText)
                SearchString = string.Empty;
            UnFocus();
            if (animated)
                await this.FadeTo(0);
            IsVisible = false;
            Opacity = 1;
        }
    }
}
