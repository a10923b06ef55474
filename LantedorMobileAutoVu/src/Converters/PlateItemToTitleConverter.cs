/*
 * Builds a title for a plate result item: the plate text, followed by its state in parentheses
 * when one is set, for example "ABC123 (QC)".
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.AutoVu.Converters
{
	public sealed class PlateItemToTitleConverter : OneWayValueConverter
	{
		#region ValueConverter overrides

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any value that is not a PlateResultItem keeps this fallback text.
			string answer = "Unkown";

			if (value is Pages.PlateResultItem plate)
			{
				answer = plate.Plate;
				if (!String.IsNullOrWhiteSpace(plate.PlateState))
				{
					answer = $"{answer} ({plate.PlateState})";
				}
			}
			return answer;
		}

		#endregion

	}
}
