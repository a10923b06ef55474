/*
 * Code-behind for a XAML view cell. It exposes bindable Title and Subtitle strings, both
 * defaulting to empty, and a CanNavigate flag that defaults to true. All three bind two-way. The
 * constructor loads the XAML layout, where these properties are presumably bound to visual
 * elements.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Cells
{
    using Lantedor.Mobile.Windows.Controls.Controls;
    using System.ComponentModel.Design;

    using Xamarin.Forms.Xaml;

    public partial class NavigationCell : ExtendedViewCell
	{
		#region Properties

		public static BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationCell), string.Empty, BindingMode.TwoWay);
		public string Title
		{
			get => (string)GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public static BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(NavigationCell), string.Empty, BindingMode.TwoWay);
		public string Subtitle
		{
			get => (string)GetValue(SubtitleProperty);
			set => SetValue(SubtitleProperty, value);
		}

		/// <summary>
		/// Defaults to true, so a cell can navigate unless this is turned off.
		/// </summary>
		public static BindableProperty CanNavigateProperty = BindableProperty.Create(nameof(CanNavigate), typeof(bool), typeof(NavigationCell), true, BindingMode.TwoWay);
		public bool CanNavigate
		{
			get => (bool)GetValue(CanNavigateProperty);
			set => SetValue(CanNavigateProperty, value);
		}

		#endregion
		public NavigationCell()
		{
			// Builds the XAML-defined children; the cell has no content until this runs.
			InitializeComponent();
		}
	}
}
