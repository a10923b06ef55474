/*
 * Turns an entity's running state into a localized online, offline or warning label for display.
 */
using System;
using System.Globalization;
using System.Text;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.AutoVu.Converters
{
	public sealed class RunningStateToLabelConverter : OneWayValueConverter
	{
		#region ValueConverter overrides

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A value that is not an Entity keeps the empty prefix, which matches no case. That
			// empty prefix, an unknown state and a null RunningState all return null.
			string prefix = string.Empty;
			if (value is Entity entity)
			{
				prefix = entity.RunningState;
			}
			
			switch (prefix)
			{
				case "Running":
					return ResourcesProvider.GetString("STR_ONLINE");
				case "NotRunning":
					return ResourcesProvider.GetString("STR_OFFLINE");
				case "Warning":
					return ResourcesProvider.GetString("STR_WARNING");
				default:
					return null;
			}
		}

		#endregion
	}
}
