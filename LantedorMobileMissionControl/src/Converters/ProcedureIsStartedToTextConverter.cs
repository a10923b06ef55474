/*
 * Selects a localized label from a bound flag: the continue-procedure text when true, the
 * start-procedure text otherwise.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Converters
{
    public class ProcedureIsStartedToTextConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-boolean value counts as not started.
            return value is bool isStarted && isStarted ?
                ResourcesProvider.GetString("STE_LABEL_CONTINUE_PROCEDURE") : ResourcesProvider.GetString("STE_LABEL_START_PROCEDURE");
        }
    }
}
