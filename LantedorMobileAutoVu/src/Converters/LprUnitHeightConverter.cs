/*
 * Picks the height of an LPR unit widget row: 240 when plate read data is present, 170 otherwise.
 * The static method and the binding entry point use the same rule.
 */
using Lantedor.Mobile.AutoVu.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.AutoVu.Converters
{
	internal sealed class LPRUnitHeightConverter : OneWayValueConverter
	{
		private const double DefaultHeight = 170.0;
		private const double ReadHeight = 240.0;

		public static double Convert(LPRUnitWidgetViewModel.PlateWidgetData read)
		{
			return read != null ? ReadHeight : DefaultHeight;
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is LPRUnitWidgetViewModel.PlateWidgetData read)
			{
				return Convert(read);
			}

			// Null, or a value of any other type, uses the default height.
			return DefaultHeight;
		}
	}
}
