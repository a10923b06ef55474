/*
 * Declares a reusable cell view whose public surface is a set of Xamarin.Forms bindable
 * properties: three text slots plus a placeholder, an icon, a colour for the second text, flags
 * for editing, enabling and showing the third text, and an options command with its parameter.
 * Each CLR property only reads or writes its backing BindableProperty through GetValue and
 * SetValue, so values set by bindings, styles or code all end up in the same store. The
 * code-behind holds no other logic.
 */
using System.Windows.Input;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public partial class ActionableViewCell : ExtendedContentView
    {


        public ActionableViewCell()
        {
            // InitializeComponent is the generated method that builds the elements declared in the
            // XAML half of this partial class; without it those children would not be created.
            InitializeComponent();
        }

        /// <summary>
        /// No default value is passed, so IsEditable starts as false, the default for bool, until a
        /// binding or setter changes it.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create("IsEditable", typeof(bool), typeof(ActionableViewCell));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Unlike the other flags, IsEnabled is created with an explicit default of true, so the
        /// cell starts enabled unless something turns it off.
        /// </summary>
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(ActionableViewCell), true);

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// With no default given, Icon, like every string property here, starts as null.
        /// </summary>
        public static BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(string), typeof(ActionableViewCell));

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly BindableProperty PrimaryInfoProperty = BindableProperty.Create("PrimaryInfo", typeof(string), typeof(ActionableViewCell));

        public string PrimaryInfo
        {
            get { return (string)GetValue(PrimaryInfoProperty); }
            set { SetValue(PrimaryInfoProperty, value); }
        }
        public static readonly BindableProperty PrimaryPlaceholderProperty = BindableProperty.Create("PrimaryPlaceholder", typeof(string), typeof(ActionableViewCell));


        public string PrimaryPlaceholder
        {
            get { return (string)GetValue(PrimaryPlaceholderProperty); }
            set { SetValue(PrimaryPlaceholderProperty, value); }
        }

        public static readonly BindableProperty SecondaryInfoProperty = BindableProperty.Create("SecondaryInfo", typeof(string), typeof(ActionableViewCell));

        public string SecondaryInfo
        {
            get { return (string)GetValue(SecondaryInfoProperty); }
            set { SetValue(SecondaryInfoProperty, value); }
        }

        /// <summary>
        /// No default is given, so the colour starts as the default value of the Color struct until
        /// it is set.
        /// </summary>
        public static readonly BindableProperty SecondaryInfoTextColorProperty = BindableProperty.Create("SecondaryInfoTextColor", typeof(Xamarin.Forms.Color), typeof(ActionableViewCell));

        public Xamarin.Forms.Color SecondaryInfoTextColor
        {
            get { return (Xamarin.Forms.Color)GetValue(SecondaryInfoTextColorProperty); }
            set { SetValue(SecondaryInfoTextColorProperty, value); }
        }

        public static readonly BindableProperty TertiaryInfoProperty = BindableProperty.Create("TertiaryInfo", typeof(string), typeof(ActionableViewCell));

        public string TertiaryInfo
        {
            get { return (string)GetValue(TertiaryInfoProperty); }
            set { SetValue(TertiaryInfoProperty, value); }
        }

        /// <summary>
        /// Starts as false, the bool default, so this flag stays off unless a binding or setter
        /// sets it.
        /// </summary>
        public static readonly BindableProperty ShowTertiaryInfoProperty = BindableProperty.Create("ShowTertiaryInfo", typeof(bool), typeof(ActionableViewCell));

        public bool ShowTertiaryInfo
        {
            get { return (bool)GetValue(ShowTertiaryInfoProperty); }
            set { SetValue(ShowTertiaryInfoProperty, value); }
        }

        /// <summary>
        ///  The command that is executed when an option is selected.
        /// </summary>
        public static readonly BindableProperty OptionsCommandProperty = BindableProperty.Create("OptionsCommand", typeof(ICommand), typeof(ActionableViewCell));

        /// <summary>
        /// Only stores the command; nothing in this class calls Execute or CanExecute on it.
        /// </summary>
        public ICommand OptionsCommand
        {
            get { return (ICommand)GetValue(OptionsCommandProperty); }
            set { SetValue(OptionsCommandProperty, value); }
        }
        /// <summary>
        /// The parameter that is passed to the command.
        /// </summary>
        public static readonly BindableProperty OptionsCommandParameterProperty = BindableProperty.Create("OptionsCommandParameter", typeof(object), typeof(ActionableViewCell));

        /// <summary>
        /// Typed as object so any value can be paired with OptionsCommand; it starts as null when
        /// nothing sets it.
        /// </summary>
        public object OptionsCommandParameter
        {
            get => GetValue(OptionsCommandParameterProperty);
            set => SetValue(OptionsCommandParameterProperty, value);
        }
    }
}
