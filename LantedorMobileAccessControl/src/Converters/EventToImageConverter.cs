using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using System;
using System.Globalization;

using Xamarin.Forms;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.AccessControl.Converters
{
    /// <summary>
    /// A converter that converts an <see cref="EventBase"/> ContextThumbnailImage to <see cref="ImageSource"/>.
    /// </summary>
    public sealed class EventToImageConverter : OneWayValueConverter
    {
        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var eventBase = value as EventBase;
            // Only an LprReadEvent supplies a thumbnail. A null value, any other event type or a
            // missing thumbnail yields null instead of throwing.
            return (eventBase as LprReadEvent)?.ContextThumbnailImage?.ToImageSource();
        }
    }
}
