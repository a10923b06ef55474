/*
 * Turns correlated datums into what mobile views and maps show: title and description fields,
 * per-datum views, letters, and icons backed by buffered images. Template evaluation is handed to
 * a XamarinDatumTemplator built in the constructor over a DatumTemplateSdkWrapper, which answers
 * entity-field and extended-information lookups through the workspace client. GetIcon resolves
 * each datum to a cache key and builds the icon once under a lock, from a named image, an SVG path
 * drawn with SkiaSharp, or a drawn letter. BuildMapObjectViews relies on GetIcon and keeps only
 * datums that get an icon.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.Constants;
using Lantedor.Plugins.Correlation.Contracts;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.DatumVisualization.Contracts;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Plugins.Correlation.ReportFilter;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Services
{
    /// <summary>
    /// Provides methods to format a datum based on its metadata
    /// </summary>
    public sealed class DatumFormattingService : IDatumFormattingService
    {
        /// <summary>
        /// Keyed either by a DatumTypeKey or by a string taken from the icon template. It is shared
        /// by every GetIcon call and read or written only inside a lock on itself, since Dictionary
        /// is not thread-safe.
        /// </summary>
        private readonly Dictionary<object, DatumIcon> _iconsCache = new Dictionary<object, DatumIcon>();
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly ICorrelationService            _correlationService;
        private          DatumTemplateSdkWrapper        _sdkWrapper;
        private readonly Common.XamarinDatumTemplator _templator;

        /// <summary>
        /// Initializes the <see cref="DatumFormattingService"/> by taking a <see cref="IWorkspaceSecurityCenterClient"/> to use when it needs to query the server (i.e. extended metadata)
        /// </summary>
        /// <param name="scClient"></param>
        /// <param name="correlationService"></param>
        public DatumFormattingService(IWorkspaceSecurityCenterClient scClient, ICorrelationService correlationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _correlationService            = correlationService;
            // The wrapper is created first because the templator takes it, with the correlation
            // service, to query the server while evaluating templates.
            _sdkWrapper                    = new DatumTemplateSdkWrapper(_workspaceSecurityCenterClient);
            _templator                     = new Common.XamarinDatumTemplator(correlationService, _sdkWrapper);
        }   

        /// <summary>
        /// Builds a list of view objects acting like pure data views so that they can be handled by the maps
        /// </summary>
        /// <param name="datums">The datums to convert as map objects</param>
        public IList<object> BuildMapObjectViews(IList<CorrelatedDatum> datums)
        {
            // The result can be shorter than the input. A datum for which GetIcon returns null,
            // including after a swallowed failure, is left out rather than shown without an icon.
            var result = new List<object>();
            foreach (var datum in datums)
            {
                var isClusterable = datum.GetIsClusterable(_correlationService);
                var mm            = new DatumMapObject(datum, false, isClusterable);
                var icon          = GetIcon(datum);
                if (icon != null)
                {
                    var mo = new DatumMapObjectView(mm, icon);
                    result.Add(mo);
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieves the details to show for a given main and sub datums
        /// </summary>
        /// <param name="datum">The datum to get the details from</param>
        public (FieldValue title, FieldValue description) GetDetails(CorrelatedDatum datum)
        {
            // Only the title and description outputs are used. A failed evaluation surfaces as a
            // plain Exception, so callers must catch it themselves, unlike with GetViewForDatum.
            if (!_templator.TryGetEvaluatedInformation(datum, out var title, out var description, out _, out _, out _, out _))
            {
                throw new Exception("Unable to format datum");
            }

            var formatted = new FormattedDatum<ImageSource>(datum)
                            {
                                Title       = title,
                                Description = description
                            };

            return (new FieldValue(formatted.Title), new FieldValue(formatted.Description));
        }

        public (FieldValue title, FieldValue description, List<FieldValue> fields) GetViewForDatum(
            CorrelatedDatum datum)
        {

            var result = default((FieldValue, FieldValue, List<FieldValue>));
            try
            {
                // Any exception from the templator is traced and swallowed. Callers then receive
                // the default tuple with null title, description and fields, and must check for
                // it.
                result = _templator?.GetViewForDatum(datum) ?? default((FieldValue, FieldValue, List<FieldValue>));
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while retrieving a view for the datum", ex, null, "GetViewForDatum");
            }
            return result;
        }

        /// <summary>
        /// Gets the icon for a specific correlated datum
        /// </summary>
        /// <param name="datum"></param>
        public DatumIcon GetIcon(CorrelatedDatum datum)
        {
            DatumIcon  result = null;
            ImageSource image = null;

            if (_templator != null)
            {
                try
                {
                    // Defaults to the datum-type key, so datums of the same type share one cached
                    // icon unless the icon template below yields a string key.
                    object key      = new DatumTypeKey(datum);
                    var    iconInfo = _templator.GetIcon(datum);

                    // The icon info is built with a keyword and will be replaced by the value of the extended information
                    // The resulting value is the key to use to check if the icon is a cached one
                    // Example: If icon = "subdatum_{ContactType}", image = "facebook", key = image_facebook
                    if (iconInfo?.IconType == IconType.FontName &&
                        iconInfo.Icon      is string iconInfoString &&
                        !string.IsNullOrEmpty(iconInfoString))
                    {
                        // If it is an extendedInformation image we build the cache key from the full string
                        // if not we need to execute the string as an expression
                        if (iconInfoString.ToLowerInvariant().StartsWith("image:"))
                        {
                            key = iconInfoString; 
                        }
                        else
                        {
                            var itemDic = datum.ToExpando();
                            // If evaluation fails, the key stays the datum-type key. On success
                            // the lowercased result becomes the key, so "Facebook" and "facebook"
                            // share one entry.
                            if (ExpressionHelper.TryEvaluate(
                                                             expression: iconInfoString,
                                                             items: itemDic,
                                                             itemName: null,
                                                             result: out string evaluated))
                            {
                                key = evaluated.ToLowerInvariant();
                            }
                        }
                    }
                    // The lock makes the lookup and the Add a single step, so two threads cannot
                    // both miss the same key and have the second Add throw on a duplicate.
                    lock (_iconsCache)
                    {
                        if (!_iconsCache.TryGetValue(key, out result))
                        {
                            BufferedImage bufferedImage    = null;
                            var           imageBackground  = DatumTemplator.DefaultBackgroundColor;
                            var           imageForeground  = DatumTemplator.DefaultForegroundColor;
                            // Name used in the buffered-image store when the key is the datum-type
                            // key; a string key replaces it below.
                            var           imageResourceName = $"{datum.SourceRole:N}_{datum.CorrelatedDatumType:N}";

                            if (key is string)
                            {
                                imageResourceName = (string)key;

                                if (imageResourceName.StartsWith("image:"))
                                {
                                    bufferedImage = ResourcesProvider.GetBufferedImage(imageResourceName);
                                    if (bufferedImage == null)
                                    {
                                        // Strips the prefix before asking the templator, so
                                        // "image:logo" becomes "logo".
                                        var imageName = imageResourceName.Substring(
                                                                                    "image:".Length);
                                        image = _templator.RetrieveImage(imageName);
                                        if (image is StreamImageSource streamImage)
                                        {
                                            // Only stream-backed sources can be buffered. Other
                                            // ImageSource kinds leave bufferedImage null, so
                                            // nothing is cached.
                                            bufferedImage = ResourcesProvider.AddBufferedImage(imageResourceName, streamImage);
                                        }
                                    }

                                    // The colors come from the template icon, even though the
                                    // image itself came from the named resource.
                                    var icon = _templator.GetIcon(datum);
                                    if (icon != null)
                                    {
                                        imageBackground = icon.Background;
                                        imageForeground = icon.Foreground;
                                    }
                                }
                            }
                            else if (key is DatumTypeKey)
                            {
                                result = _templator?.GetIcon(datum);

                                // Create the icon if we get a null icon as this is a case where the there's nothing set in LantedorDatumCorrelationRegistry.xml
                                if (result?.Icon == null)
                                {
                                    // Letter-based fallback. It is null when GetLetter yields no
                                    // text, and then nothing is cached.
                                    image = CreateDefaultIcon(datum);
                                }
                                else
                                {
                                    bufferedImage = ResourcesProvider.GetBufferedImage(imageResourceName);
                                    if (bufferedImage == null)
                                    {
                                        // SVG paths are drawn at 64 by 64. If a buffered image
                                        // already exists under this name, no drawing is done.
                                        image = GetImageSource(result, new Size(64, 64));
                                    }
                                }

                                if (result != null)
                                {
                                    imageBackground = result.Background;
                                    imageForeground = result.Foreground;
                                }

                                if (image is StreamImageSource streamImage)
                                {
                                    bufferedImage = ResourcesProvider.AddBufferedImage(imageResourceName, streamImage);
                                }
                            }

                            // An icon is cached only when there is both an image and a buffered
                            // image. Otherwise nothing is stored: a string key returns null, while
                            // the datum-type key returns the templator's own icon, and the same
                            // work runs again on the next call.
                            if (image != null && bufferedImage != null)
                            {
                                var wrapper = new DatumImageWrapper(image, bufferedImage);
                                result = new DatumIcon(wrapper, IconType.Image, imageBackground, imageForeground);
                                _iconsCache.Add(key, result);
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // Any exception in the block above is swallowed, so the caller gets whatever result
            // held when it failed, typically null.
            return result;
        }

        public string GetLetter(CorrelatedDatum datum)
        {
            // Null when the templator produces no letter; CreateDefaultIcon checks for this to
            // decide whether to draw anything.
            return _templator?.GetLetter(datum);
        }

        private ImageSource GetImageSource(DatumIcon datumIcon, Size desiredSize)
        {
            ImageSource image = null;
            var         icon  = datumIcon?.Icon;
            // ImageSource icons are used as they are, and SKPath icons are drawn in the foreground
            // color. Any other icon type yields null.
            if (icon is ImageSource iconImage)
            {
                image = iconImage;
            }
            else if (icon is SKPath svgPath)
            {
                image = DrawSvgPath(svgPath: svgPath, color: datumIcon.Foreground, desiredSize: desiredSize);
            }

            return image;
        }

        /// <summary>
        /// Draws an SVG path with the specified size and color and returns its image data as a stream
        /// </summary>
        /// <param name="svgPath"></param>
        /// <param name="color"></param>
        /// <param name="desiredSize">The desired size of the final image</param>
        private ImageSource DrawSvgPath(SKPath svgPath, System.Drawing.Color color, Size desiredSize)
        {
            // get the bounds of the path
            svgPath.GetTightBounds(out var svgRect);

            // create a surface with the correct dimensions
            var bitmap       = new SKBitmap((int)desiredSize.Width, (int)desiredSize.Height);
            var info         = bitmap.Info;
            var surface      = SKSurface.Create(info);
            var canvas       = surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            // create the fill
            var skcolor      = new SKColor((uint)color.ToArgb());
            // The color keeps its alpha, since the uint form of SKColor uses the same 0xAARRGGBB
            // layout that ToArgb returns.
            var fill = new SKPaint
            {
                Style       = SKPaintStyle.StrokeAndFill,
                Color       = skcolor,
                StrokeWidth = 0f
            };

            // scale the path
            canvas.Translate(info.Width / 2f, info.Height / 2f);
            // The three transforms act on each point in reverse order: the path midpoint moves to
            // the origin, the path is stretched so its tight bounds fill the bitmap, then it moves
            // to the center. Width and height scale separately, so the aspect ratio is not kept:
            // bounds of 16 by 8 in a 64 by 64 bitmap scale by 4 across and 8 down. A StrokeWidth
            // of zero adds nothing.
            canvas.Scale(info.Width  / (svgRect.Width + fill.StrokeWidth), info.Height / (svgRect.Height + fill.StrokeWidth));
            canvas.Translate(-svgRect.MidX, -svgRect.MidY);

            // draw
            canvas.DrawPath(svgPath, fill);
            canvas.Flush();

            // get a stream of the canvas
            var snapshot     = surface.Snapshot();
            var encoded      = snapshot.Encode(SKEncodedImageFormat.Png, 100);
            // The factory opens a new stream over the same encoded PNG each time it is called, so
            // the source can be read more than once. The closure keeps the encoded data alive.
            return ImageSource.FromStream(() => encoded.AsStream());
        }

        private ImageSource CreateDefaultIcon(CorrelatedDatum datum)
        {
            ImageSource result = null;
            var         label  = GetLetter(datum);
            if (!string.IsNullOrEmpty(label))
            {
                ImageSource img;
                using (var paint = new SKPaint {
                                                   TextSize = 24.0f,
                                                   Color    = SKColors.White
                                               })
                {

                    SKRect skRect = default(SKRect);
                    paint.MeasureText(label, ref skRect);
                    // The cast truncates before doubling, so the bitmap is twice the text's right
                    // edge wide and twice its height tall: Right 14.6 and Height 17.3 give 28 by
                    // 34 pixels.
                    var skbitmap = new SKBitmap((int) skRect.Right * 2, (int) skRect.Height * 2);
                    var info     = skbitmap.Info;
                    var surface  = SKSurface.Create(info);
                    var canvas   = surface.Canvas;
                    canvas.Clear(SKColors.Transparent);

                    // Centers the measured box horizontally and places the baseline so the box
                    // sits mid-height. For a 28 by 34 bitmap and a 14 by 17 box, x is 7 and y is
                    // 8.5 + 17 = 25.5.
                    canvas.DrawText(label, (info.Width - skRect.Width) / 2, (info.Height - skRect.Height) / 2 + skRect.Height, paint);
                    canvas.Flush();
                    var snapshot = surface.Snapshot();
                    var encoded  = snapshot.Encode(SKEncodedImageFormat.Png, 100);
                    // The factory captures the encoded data, so that data outlives the paint
                    // disposed at the end of the using block.
                    img = ImageSource.FromStream(() => encoded.AsStream());
                }
                result = img;
            }

            return result;
        }

    /// <summary>
    /// Wraps the ISecurityCenterSdk to make raw calls to security center via the Client Object Model
    /// </summary>
    internal sealed class DatumTemplateSdkWrapper : ISecurityCenterSdk
    {
        /// <summary>
        /// The templator's server lookups go through this client, and the wrapper reads its
        /// connection state from the client's logon flag.
        /// </summary>
        private readonly IWorkspaceSecurityCenterClient _sdk;

        public bool IsConnected => _sdk.IsLoggedOn;

        public DatumTemplateSdkWrapper(IWorkspaceSecurityCenterClient sdk)
        {
            _sdk = sdk;
        }

        public async Task<string>GetEntityFieldAsync(Guid id, EntityField field)
        {
            // The entity is fetched on every call. Only Name and Description are served; any other
            // field, or a missing entity, gives null.
            var entity = await _sdk.GetEntityAsync<Entity>(id);
            switch (field)
            {
                case EntityField.Name:
                    return entity?.Name;
                case EntityField.Description:
                    return entity?.Description;
            }

            return null;
        }

        public Task<string> GetEntityIconInBase64Async(Guid id)
        {
            // Always completes with null, so templates get no entity icon from the server.
            return Task.FromResult((string)null);
        }

        public async Task<List<ExtendedInformationQueryResponse>> QueryExtendedDatumInformation(List<ExtendedInformationQueryTerm> terms)
        {
            // Queries need a logged-on client, and this check runs before any report is built.
            if (!IsConnected)
            {
                throw new Exception("SDK not connected");
            }

            // The report targets the extended-information custom query, and the search terms are
            // sent as its JSON filter data.
            CustomReport report = new CustomReport
                                  {
                                      CustomReportId = QueryIds.GetExtendedInformationQueryGuid,
                                      Timeout        = 30000
                                  };

            GetExtendedInformationReportFilter filter = new GetExtendedInformationReportFilter {SearchTerms = terms};

            report.FilterData = Serialize(filter);
            var reportResult = await _sdk.QueryAsync<CustomReportResult>(report);

            // Each result row is loaded into its own response, in the order the server returned
            // them. A null result or a null result list is treated as failure below.
            if (reportResult?.Results != null)
            {
                var results = new List<ExtendedInformationQueryResponse>();
                foreach (var res in reportResult.Results)
                {
                    var loader   = new JObjectLoader(res);
                    var resp = new ExtendedInformationQueryResponse();
                    resp.Populate(loader);
                    results.Add(resp);
                }
                return results;
            }
            throw new Exception("Failed to create custom query");
        }

        private string Serialize(object value)
        {
            // ISO dates and the invariant culture keep the filter text independent of the device's
            // regional settings.
            var settings = new JsonSerializerSettings
                           {
                               DateFormatHandling = DateFormatHandling.IsoDateFormat,
                               Culture            = System.Globalization.CultureInfo.InvariantCulture
                           };

            var result = JsonConvert.SerializeObject(value, Formatting.None, settings);
            return result;
        }
    }
    }
}
