/*
 * Turns correlated datums into Xamarin-ready visuals. The shared templator base handles
 * formatting, and this subclass supplies the platform pieces: image bytes become a Forms
 * ImageSource, and shape text becomes a SkiaSharp path. GetViewForDatum wraps the formatted title,
 * description and fields as FieldValue items.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.DatumVisualization.Contracts;
using Lantedor.Plugins.Correlation.Models;
using SkiaSharp;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Common
{
    public sealed class XamarinDatumTemplator : DatumTemplator<ImageSource>
    {
        public XamarinDatumTemplator(IRegistrationService registrationService, ISecurityCenterSdk sdk)
            : base(registrationService, sdk, true, true)
        {
        }

        public (FieldValue, FieldValue, List<FieldValue>) GetViewForDatum(
            CorrelatedDatum datum)
        {
            // Uses the delay-loaded formatting path of the base templator. Each formatted field
            // becomes one FieldValue, in the same order.
            var basicCorrelationView = GetFormattedDatumDelayLoaded(datum);
            var title = new FieldValue(basicCorrelationView.Title);
            var description = new FieldValue(basicCorrelationView.Description);
            var fields = basicCorrelationView.Fields.Select(f => new FieldValue(f)).ToList();
            return (title, description, fields);
        }

        protected override ImageSource ExtractImage(byte[] data)
        {
            // The factory makes a new MemoryStream over the same bytes each time the image is
            // loaded, so the image can be read more than once.
            return ImageSource.FromStream(() => new MemoryStream(data));
        }

        protected override object ExtractShape(string data)
        {
            // SVG path data that fails to parse yields a null shape instead of an exception.
            SKPath path = null;
            try
            {
                path = SKPath.ParseSvgPathData(data);
            }
            catch (System.Exception)
            {
                // ignored
            }

            return path;
        }
    }
}
