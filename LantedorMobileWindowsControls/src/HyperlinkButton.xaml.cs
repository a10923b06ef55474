using System.ComponentModel;
using System.Windows.Input;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    /// <summary>
    /// Small borderless button displayed as a hyperlink.
    /// </summary>
    public partial class HyperlinkButton : ExtendedContentView, IDestructible
    {
        #region Bindable Properties

        /// <summary>
        /// Parameter used by the Command of this button
        /// </summary>
        public static BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(HyperlinkButton), propertyChanged: OnPropertyCommandParameterChanged, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Command associated to this button
        /// </summary>
        public static BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(HyperlinkButton), propertyChanged: OnPropertyCommandChanged, defaultBindingMode: BindingMode.OneWay);
        
        /// <summary>
        /// Text of this button
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(HyperlinkButton), defaultValue: string.Empty, defaultBindingMode: BindingMode.OneWay);
        
        /// <summary>
        /// Font attributes to apply with the text
        /// </summary>
        public static BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(HyperlinkButton), defaultValue: FontAttributes.None, defaultBindingMode: BindingMode.OneWay);

        #endregion

        #region Public Properties

        /// <summary>
        /// Command associated to this button
        /// </summary>
        public ICommand Command
        {
            get => (ICommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Parameter used by the Command of this button
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Returns true when this object is destroyed and cannot be used anymore.
        /// This feature is useful to in the View when an event fails to unsubscribe.
        /// </summary>
        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Command called when the label is tapped
        /// </summary>
        public ActionCommand TapCommand { get; private set; }

        /// <summary>
        /// Text of this button
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Font attributes to apply with the text
        /// </summary>
        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        #endregion

        public HyperlinkButton()
        {
            // The tap command is created before InitializeComponent because the XAML binds
            // TapGesture.Command to TapCommand while it loads.
            TapCommand = new ActionCommand(OnCommandTapExecuted, OnCommandTapCanExecute);
            InitializeComponent();
        }

        #region Private Methods

        private static void OnPropertyCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is HyperlinkButton button)
            {
                // The handler is moved from the old command to the new one so that a replaced
                // command no longer keeps this button alive or updates it.
                if (oldValue is ICommand oldcommand)
                    oldcommand.CanExecuteChanged -= button.OnCommandCanExecuteChanged;

                if (newValue is ICommand newcommand)
                    newcommand.CanExecuteChanged += button.OnCommandCanExecuteChanged;

                // Evaluating right after a change updates the colour even when the new command
                // never raises CanExecuteChanged.
                button.EvaluateCommand();
            }
        }

        private static void OnPropertyCommandParameterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is HyperlinkButton button)
            {
                // A parameter that raises PropertyChanged can change the outcome of CanExecute, so
                // its changes trigger a new evaluation of the command.
                if (oldValue is INotifyPropertyChanged oldNotifyableCommandParameter)
                    oldNotifyableCommandParameter.PropertyChanged -= button.OnCommandParameterPropertyChanged;

                if (newValue is INotifyPropertyChanged newNotifyableCommandParameter)
                    newNotifyableCommandParameter.PropertyChanged += button.OnCommandParameterPropertyChanged;

                button.EvaluateCommand();
            }
        }

        private void OnCommandCanExecuteChanged(object sender, System.EventArgs eventArgs)
        {
            EvaluateCommand();
        }

        private void OnCommandParameterPropertyChanged(object sender, System.EventArgs eventArgs)
        {
            EvaluateCommand();
        }

        private bool OnCommandTapCanExecute()
        {
            // Each time the tap command is asked whether it can run, the label colour is refreshed
            // as well, so colour and tap state stay in step.
            return EvaluateCommand();
        }

        private void OnCommandTapExecuted()
        {
            // The parameter is read at tap time, so the command always gets the current bound
            // value.
            Command?.Execute(CommandParameter);
        }

        #endregion

        #region IDestructible

        /// <summary>
        /// Free up any resource used by this view.
        /// </summary>
        public void Destroy()
        {
            // Destroy removes only the handlers for the values bound at this moment; values
            // replaced earlier were already unsubscribed by the property-changed callbacks.
            if (Command != null)
            {
                Command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            }

            if (CommandParameter is INotifyPropertyChanged notifyableCommandParameter)
            {
                notifyableCommandParameter.PropertyChanged -= OnCommandParameterPropertyChanged;
            }

            // Once this flag is set, the view is not meant to be used again; the property can
            // still be read after teardown.
            IsDestroyed = true;
        }

        #endregion

        private bool EvaluateCommand()
        {
            // With no command bound, the button counts as unable to run, so the text shows in the
            // disabled colour.
            var canExecute = Command?.CanExecute(CommandParameter) ?? false;
            // The label colour comes from dynamic resources, so it follows theme changes; the key
            // chosen depends on whether the bound command can run with the current parameter.
            _label.SetDynamicResource(Label.TextColorProperty, canExecute ? "Accent" : "ForegroundDisabledColor");

            return canExecute;
        }
    }
}
