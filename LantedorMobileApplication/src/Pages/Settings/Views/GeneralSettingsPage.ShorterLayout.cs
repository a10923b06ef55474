/*
 * Builds the general settings screen in code as a two-section table whose cells are bound, by
 * property name, to a GeneralSettingsPageViewModel supplied as binding context. Navigation cells
 * fire view-model commands and show current values as detail text, while switch cells write user
 * toggles straight back to view-model flags. Each "enforced" flag passes through a shared
 * inverting converter so that an enforced setting disables its cell.
 */
namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
	using System;
	using System.Globalization;
	using Lantedor.Mobile.Application.Pages.Settings.ViewModels;
	using Lantedor.Mobile.UI.Core.Components;
	using Lantedor.Mobile.Windows.Controls.Cells;
	using Xamarin.Forms;

	public partial class GeneralSettingsPage : ExtendedContentPage
	{
		public GeneralSettingsPage ()
		{
			InitializeComponent ();
		}

		private void InitializeComponent ()
		{
			// One stateless converter instance serves every enforced-to-enabled binding below, so
			// sharing it across cells carries no per-cell state.
			var notEnforced = new InverseBooleanConverter ();

			this.SetBinding (TitleProperty, nameof (GeneralSettingsPageViewModel.Title));

			var doneItem = new ToolbarItem ();
			doneItem.SetBinding (MenuItem.CommandProperty, nameof (GeneralSettingsPageViewModel.DoneCommand));
			ToolbarItems.Add (doneItem);

			var languageCell = new NavigationCell ();
			// IsEnabled is the inverse of CultureEnforced: for example CultureEnforced true gives
			// IsEnabled false, so the user cannot pick a language the code has enforced.
			languageCell.SetBinding (Cell.IsEnabledProperty, nameof (GeneralSettingsPageViewModel.CultureEnforced), converter: notEnforced);
			languageCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.SelectLanguageCommand));
			languageCell.SetBinding (TextCell.DetailProperty, nameof (GeneralSettingsPageViewModel.Culture));

			var distanceUnitCell = new NavigationCell ();
			distanceUnitCell.SetBinding (Cell.IsEnabledProperty, nameof (GeneralSettingsPageViewModel.IsDistanceUnitEnforced), converter: notEnforced);
			distanceUnitCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.SelectDistanceUnitCommand));
			distanceUnitCell.SetBinding (TextCell.DetailProperty, nameof (GeneralSettingsPageViewModel.DistanceUnit));

			// Unlike most cells this one is kept in a field instead of a local, so other members
			// of the partial class can reach it after construction.
			_homePageCell = new NavigationCell ();
			_homePageCell.SetBinding (Cell.IsEnabledProperty, nameof (GeneralSettingsPageViewModel.IsHomePageEnforced), converter: notEnforced);
			_homePageCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.SelectHomePageCommand));
			// The dotted path binds to the Title of the HomePage object, so the detail text
			// follows changes to that nested property.
			_homePageCell.SetBinding (TextCell.DetailProperty, nameof (GeneralSettingsPageViewModel.HomePage) + "." + nameof (UserTaskSetting.Title));

			var cellularCell = new SwitchCell ();
			// TwoWay mode lets flipping the switch set IsCellularAllowed on the view model, not
			// just reflect it.
			cellularCell.SetBinding (SwitchCell.OnProperty, nameof (GeneralSettingsPageViewModel.IsCellularAllowed), BindingMode.TwoWay);
			cellularCell.SetBinding (Cell.IsEnabledProperty, nameof (GeneralSettingsPageViewModel.IsCellularAllowedEnforced), converter: notEnforced);

			var securityCell = new NavigationCell ();
			securityCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.ShowSecuritySettingsCommand));

			var advancedCell = new NavigationCell ();
			advancedCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.ShowAdvancedSettingsCommand));

			var trackingCell = new SwitchCell ();
			trackingCell.SetBinding (SwitchCell.OnProperty, nameof (GeneralSettingsPageViewModel.TrackingEnabled), BindingMode.TwoWay);
			trackingCell.SetBinding (Cell.IsEnabledProperty, nameof (GeneralSettingsPageViewModel.TrackingEnforced), converter: notEnforced);

			// This switch has no IsEnabled binding, so it stays toggleable whatever the view model
			// reports.
			var notificationsCell = new SwitchCell ();
			notificationsCell.SetBinding (SwitchCell.OnProperty, nameof (GeneralSettingsPageViewModel.NotificationsEnabled), BindingMode.TwoWay);

			var improvementProgramCell = new NavigationCell ();
			improvementProgramCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.ImprovementProgramCommand));

			var improvementProgramSwitchCell = new SwitchCell ();
			improvementProgramSwitchCell.SetBinding (SwitchCell.OnProperty, nameof (GeneralSettingsPageViewModel.IsLantedorImprovementProgram), BindingMode.TwoWay);

			var helpCell = new NavigationCell ();
			helpCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.HelpCommand));

			var supportCell = new NavigationCell ();
			supportCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.SupportCommand));

			var feedbackCell = new NavigationCell ();
			feedbackCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.SendFeedbackCommand));

			var aboutCell = new NavigationCell ();
			aboutCell.SetBinding (TextCell.CommandProperty, nameof (GeneralSettingsPageViewModel.ShowAboutCommand));

			// Cells appear in the order they are added here, so reordering this list reorders the
			// rows on screen.
			_GeneralSection = new TableSection
			{
				languageCell,
				distanceUnitCell,
				_homePageCell,
				cellularCell,
				securityCell,
				advancedCell,
				trackingCell,
				notificationsCell,
				improvementProgramCell,
				improvementProgramSwitchCell,
			};

			var helpSection = new TableSection
			{
				helpCell,
				supportCell,
				feedbackCell,
				aboutCell,
			};

			// TableIntent.Settings asks the platform to style the table as a settings list; the
			// general section renders above the help section.
			_settingsTable = new ExtendedTableView
			{
				Intent = TableIntent.Settings,
				Root = new TableRoot
				{
					_GeneralSection,
					helpSection,
				},
			};

			Content = _settingsTable;
		}

		private sealed class InverseBooleanConverter : IValueConverter
		{
			public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Anything other than a boxed true, including null or a non-bool value, yields
				// true, so a cell stays enabled when its enforced flag is missing.
				return !(value is bool flag && flag);
			}

			public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Mirrors Convert, so an enabled value of false maps back to true and any non-bool
				// value maps back to true.
				return !(value is bool flag && flag);
			}
		}
	}
}
