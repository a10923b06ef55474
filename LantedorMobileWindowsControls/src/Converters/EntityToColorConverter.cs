/*
 * Picks a display color for an entity or for an EntityItem's wrapped entity, using four colors
 * read from the application resources when the converter is built. Maintenance takes priority over
 * running state, and any other input falls back to the foreground color.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public sealed class EntityToColorConverter : OneWayValueConverter
    {
        private readonly Color s_errorColor;

        private readonly Color s_warningColor;

        private readonly Color s_defaultColor;

        private readonly Color s_maintenanceColor;

        /// <summary>
        /// Application.Current must exist and hold all four keys before construction, because the
        /// colors are cast and cached here rather than looked up on each conversion.
        /// </summary>
        public EntityToColorConverter()
        {
            s_errorColor = (Color)Application.Current.Resources["ErrorColor"];
            s_warningColor = (Color)Application.Current.Resources["WarningColor"];
            s_defaultColor = (Color)Application.Current.Resources["ForegroundColor"];
            s_maintenanceColor = (Color)Application.Current.Resources["MaintenanceColor"];
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Entity entity = null;

            if (value is Entity)
                entity = value as Entity;
            else if (value is Data.EntityItem)
                entity = (value as Data.EntityItem).Entity;

            if (entity != null)
            {
                // This is checked first, so an entity in maintenance whose state is "NotRunning"
                // still gets the maintenance color.
                if (entity.Maintenance)
                    return s_maintenanceColor;

                // Only these two exact strings change the color; any other state, including null,
                // falls through to the default.
                switch (entity.RunningState)
                {
                    case "NotRunning":
                        return s_errorColor;
                    case "Warning":
                        return s_warningColor;
                }
            }


            return s_defaultColor;
        }
    }
}
