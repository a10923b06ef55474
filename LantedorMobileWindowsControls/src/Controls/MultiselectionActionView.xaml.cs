/*
 * Declares a content view whose state for a main action and for optional actions is exposed as
 * bindable properties, so a page can set or bind text, icon, commands and visibility flags. Each
 * property wrapper reads and writes through GetValue and SetValue on its static BindableProperty,
 * so bindings and property-change notifications work. The constructor only loads the view's XAML.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public partial  class MultiselectionActionView : ExtendedContentView
    {
        /// <summary>
        /// Defaults to false, so the main action is off until a caller sets or binds this flag.
        /// </summary>
        public static BindableProperty ShowMainActionProperty = BindableProperty.Create(nameof(ShowMainAction), typeof(bool), typeof(MultiselectionActionView), false);
        /// <summary>
        /// Commands are typed as ActionCommand rather than ICommand and default to null, so bound
        /// values must be ActionCommand instances.
        /// </summary>
        public static BindableProperty MainCommandProperty = BindableProperty.Create(nameof(MainCommand), typeof(ActionCommand), typeof(MultiselectionActionView), null);
        /// <summary>
        /// Text and icon default to an empty string rather than null.
        /// </summary>
        public static BindableProperty MainActionTextProperty = BindableProperty.Create(nameof(MainActionText), typeof(string), typeof(MultiselectionActionView), "");
        public static BindableProperty MainActionIconProperty  = BindableProperty.Create(nameof(MainActionIcon), typeof(string), typeof(MultiselectionActionView), "");
        public static BindableProperty UniqueOptionalActionNameProperty = BindableProperty.Create(nameof(UniqueOptionalActionName), typeof(string), typeof(MultiselectionActionView), "");
        /// <summary>
        /// The flags for one and for multiple optional actions are stored separately, and nothing
        /// here keeps them mutually exclusive, so callers set both consistently.
        /// </summary>
        public static BindableProperty HasMultipleOptionalActionsProperty = BindableProperty.Create(nameof(HasMultipleOptionalActions), typeof(bool), typeof(MultiselectionActionView), false);
        public static BindableProperty HasOneOptionalActionProperty = BindableProperty.Create(nameof(HasOneOptionalAction), typeof(bool), typeof(MultiselectionActionView), false);
        /// <summary>
        /// A single command serves the optional actions, beside the separate MainCommand.
        /// </summary>
        public static BindableProperty OptionalActionsCommandProperty = BindableProperty.Create(nameof(OptionalActionsCommand), typeof(ActionCommand), typeof(MultiselectionActionView), null);

        public bool ShowMainAction
        {
            get => (bool)GetValue(ShowMainActionProperty);
            set => SetValue(ShowMainActionProperty, value);
        }

        public ActionCommand MainCommand
        {
            get => (ActionCommand)GetValue(MainCommandProperty);
            set => SetValue(MainCommandProperty, value);
        }

        public string MainActionText
        {
            get => (string)GetValue(MainActionTextProperty);
            set => SetValue(MainActionTextProperty, value);
        }

        public string MainActionIcon
        {
            get => (string)GetValue(MainActionIconProperty);
            set => SetValue(MainActionIconProperty, value);
        }

        public string UniqueOptionalActionName
        {
            get => (string)GetValue(UniqueOptionalActionNameProperty);
            set => SetValue(UniqueOptionalActionNameProperty, value);
        }

        public bool HasOneOptionalAction
        {
            get => (bool)GetValue(HasOneOptionalActionProperty);
            set => SetValue(HasOneOptionalActionProperty, value);
        }

        public bool HasMultipleOptionalActions
        {
            get => (bool)GetValue(HasMultipleOptionalActionsProperty);
            set => SetValue(HasMultipleOptionalActionsProperty, value);
        }

        public ActionCommand OptionalActionsCommand
        {
            get => (ActionCommand)GetValue(OptionalActionsCommandProperty);
            set => SetValue(OptionalActionsCommandProperty, value);
        }

        public MultiselectionActionView()
        {
            // Must run before the bindable values are used by the view's elements, since it builds
            // them from XAML.
            InitializeComponent();
        }
    }
}
