/*
 * View cell that runs a bound command when tapped and another when its binding context changes. It
 * also carries bindable appearance settings: background and selected-background colours, a
 * visibility flag and a separator flag. The tap path checks CanExecute with CommandParameter,
 * which may be null. The binding-context path needs a non-null parameter as well as a command, so
 * a cell with no OnBindingContextChangedCommandParameter never runs that command. This class only
 * stores the appearance values and holds no drawing code.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    /// <summary>
    /// Inheriting from View Cell.
    /// Background Color Property.
    /// Show / Hide Separator.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        #region Command

        /// <summary>
        /// Defaults to null; in that case a tap performs only the base cell behaviour.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command),
            typeof(ICommand), typeof(ExtendedViewCell), null, BindingMode.OneWay);

        public ICommand Command
        {
            get => (ICommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Passed unchanged to both CanExecute and Execute; a null value is accepted.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ExtendedViewCell), null,
                BindingMode.OneWay);

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        #endregion

        #region Selected Color

        /// <summary>
        /// Color.Default marks the colour as unset, and the one-way mode means changes flow only
        /// from the binding source.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor),
            typeof(Color), typeof(ExtendedViewCell), Color.Default,
            BindingMode.OneWay);

        public Color BackgroundColor
        {
            get => (Color) GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        /// <summary>
        /// Defaults to true. The class stores the flag without hiding anything itself.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible),
            typeof(bool), typeof(ExtendedViewCell), true, BindingMode.OneWay);

        public bool IsVisible
        {
            get => (bool) GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default,
                BindingMode.OneWay);

        public Color SelectedBackgroundColor
        {
            get => (Color) GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        #endregion

        #region Separator

        /// <summary>
        /// True by default, so separators stay on unless a binding or setter turns them off.
        /// </summary>
        public static readonly BindableProperty ShowSeparatorProperty = BindableProperty.Create(nameof(ShowSeparator),
            typeof(bool), typeof(ExtendedViewCell), true, BindingMode.OneWay);

        public bool ShowSeparator
        {
            get => (bool) GetValue(ShowSeparatorProperty);
            set => SetValue(ShowSeparatorProperty, value);
        }

        #endregion

        #region AppearingCommand

        /// <summary>
        /// All optional arguments are null, so no validation, change or coerce callbacks are
        /// attached. Assigning the command has no immediate effect; it runs only on a later
        /// binding-context change.
        /// </summary>
        public static readonly BindableProperty OnBindingContextChangedCommandProperty =
            BindableProperty.Create(
                nameof(OnBindingContextChangedCommand),
                typeof(ICommand),
                typeof(ExtendedViewCell),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                null,
                null
            );

        public ICommand OnBindingContextChangedCommand
        {
            get => (ICommand) GetValue(OnBindingContextChangedCommandProperty);
            set => SetValue(OnBindingContextChangedCommandProperty, value);
        }

        /// <summary>
        /// This must be non-null for the command to run, because OnBindingContextChanged checks it
        /// before calling CanExecute.
        /// </summary>
        public static readonly BindableProperty OnBindingContextChangedCommandParameterProperty =
            BindableProperty.Create(
                nameof(OnBindingContextChangedCommandParameter),
                typeof(object),
                typeof(ExtendedViewCell),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                null,
                null
            );

        public object OnBindingContextChangedCommandParameter
        {
            get => GetValue(OnBindingContextChangedCommandParameterProperty);
            set => SetValue(OnBindingContextChangedCommandParameterProperty, value);
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Example: with a command set and a null parameter, nothing runs. With both set and
            // CanExecute false, nothing runs either. Only when all three checks pass is Execute
            // called with the same parameter.
            if (OnBindingContextChangedCommand != null && OnBindingContextChangedCommandParameter != null &&
                OnBindingContextChangedCommand.CanExecute(OnBindingContextChangedCommandParameter))
            {
                OnBindingContextChangedCommand.Execute(OnBindingContextChangedCommandParameter);
            }
        }

        #endregion

        protected override void OnTapped()
        {
            // The base call raises the cell's Tapped event first, and then the command runs.
            base.OnTapped();

            // CanExecute is checked on every tap, so a command that is disabled at that moment is
            // skipped silently.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
