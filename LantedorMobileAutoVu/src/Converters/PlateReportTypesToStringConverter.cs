/*
 * Converts plate report types to localized Hit or Read labels and back. Both directions use the
 * same resource keys, so a label round-trips to its type.
 */
using System;
using System.Text;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;

namespace Lantedor.Mobile.AutoVu.Converters
{
	public sealed class PlateReportTypesToStringConverter : ValueConverter<PlateReportType, string>
	{
		#region ValueConverter overrides

		public override string Convert(PlateReportType value)
		{
			switch (value)
			{
				case PlateReportType.Hit:
					return ResourcesProvider.GetString("STE_LABEL_HIT");
				case PlateReportType.Read:
					return ResourcesProvider.GetString("STE_LABEL_READ");
				default:
					// Report types other than Hit and Read give an empty string.
					return string.Empty;
			}
		}

		public override PlateReportType ConvertBack(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				if ( value == ResourcesProvider.GetString("STE_LABEL_HIT"))
				{
					return PlateReportType.Hit;
				}
				else if (value == ResourcesProvider.GetString("STE_LABEL_READ"))
				{
					return PlateReportType.Read;
				}
			}

			// Null, empty or unmatched text falls back to Hit.
			return PlateReportType.Hit;
		}

		#endregion
	}
}
