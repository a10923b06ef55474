/*
 * Turns correlated datums into displayable parts. It finds the registration whose source role and
 * data type match the datum, parses that registration's JSON descriptor once per distinct JSON
 * text, and evaluates the descriptor's templates against the datum's values.
 * TryGetEvaluatedInformation does the synchronous work. GetFormattedDatumDelayLoaded reuses it and
 * then starts an unawaited query for the fields tied to extended information; those fields raise
 * Loaded when the answer arrives or the query fails. Platform subclasses supply ExtractImage and
 * ExtractShape, and the supportsImages and supportsShapes flags decide whether those are called at
 * all.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Lantedor.Plugins.Correlation.DatumVisualization.Contracts;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Mobile.Core;
using Newtonsoft.Json;
using Xamarin.Forms;
using Color = System.Drawing.Color;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// Colours of a datum's icon when its descriptor names none.
    /// </summary>
    public static class DatumTemplator
    {
        public static readonly Color DefaultBackgroundColor = Color.DimGray;

        public static readonly Color DefaultForegroundColor = Color.White;
    }

    /// <summary>
    /// Formats datums from the descriptors of their registrations: title, description, fields,
    /// icon and letter. Images are made as TImage and shapes as the platform's paths, when the
    /// platform supports them; extended information is asked of the server after the datum is
    /// formatted and fills its fields as it comes.
    /// </summary>
    public abstract class DatumTemplator<TImage>
    {
        /// <summary>
        /// Icon texts that start with this, in any letter case, carry SVG path data after it.
        /// </summary>
        private const string ShapePrefix = "shape:";
        private readonly IRegistrationService _registrationService;
        private readonly ISecurityCenterSdk _sdk;
        private readonly bool _supportsImages;
        private readonly bool _supportsShapes;
        /// <summary>
        /// Keyed by the raw descriptor JSON rather than by registration, so registrations with
        /// identical text share one parsed descriptor. Entries are never removed, and the lock in
        /// GetDescriptor guards every access.
        /// </summary>
        private readonly Dictionary<string, DatumDescriptor> _descriptors = new Dictionary<string, DatumDescriptor>();

        protected DatumTemplator(IRegistrationService registrationService, ISecurityCenterSdk sdk, bool supportsImages, bool supportsShapes)
        {
            _registrationService = registrationService;
            _sdk = sdk;
            _supportsImages = supportsImages;
            _supportsShapes = supportsShapes;
        }

        /// <summary>
        /// Called only when images are supported, with the bytes decoded from base64.
        /// </summary>
        protected abstract TImage ExtractImage(byte[] data);

        /// <summary>
        /// Called only when shapes are supported, with the text that follows the shape prefix.
        /// </summary>
        protected abstract object ExtractShape(string data);

        /// <summary>
        /// False when no registration names the datum's type. Fields whose value the datum lacks
        /// are left out; fields of extended information are given without their value.
        /// </summary>
        public bool TryGetEvaluatedInformation(CorrelatedDatum datum, out DatumFieldValue title, out DatumFieldValue description,
            out List<DatumFieldValue> fields, out DatumIcon icon, out string letter, out DatumDescriptor descriptor)
        {
            // The out values start as null, so a false return leaves nothing half filled;
            // descriptor is set by GetRegistration and is null then as well.
            title = description = null;
            fields = null;
            icon = null;
            letter = null;
            var registration = GetRegistration(datum, out descriptor);
            if (registration == null)
            {
                return false;
            }

            var items = datum.ToExpando();
            // A title template that is null or names a missing value falls back to the data type
            // name. For example, "{Plate}" on a datum without a Plate parameter gives the type
            // name rather than the raw template.
            title = Loaded(ExpressionHelper.TryEvaluate(descriptor.Title, items, null, out var text) ? text : registration.PluginDatatypeName);
            description = Loaded(ExpressionHelper.TryEvaluate(descriptor.Description, items, null, out text) ? text : null);
            fields = new List<DatumFieldValue>();
            // A deserialized descriptor whose Fields is null yields no fields instead of failing.
            foreach (var field in descriptor.Fields ?? new List<DatumFieldDescriptor>())
            {
                // Extended fields are added unloaded whatever their Value holds;
                // LoadExtendedInformation sets their value later.
                if (!string.IsNullOrEmpty(field.ExtendedKey))
                {
                    fields.Add(new DatumFieldValue { FieldType = field.Type, Display = field.Display, ExtendedKey = field.ExtendedKey });
                }
                else if (ExpressionHelper.TryEvaluate(field.Value, items, null, out text))
                {
                    // Fields whose template fails are dropped. Entity fields whose text is not a
                    // Guid are dropped the same way.
                    if (field.Type != FieldType.Entity)
                    {
                        var value = new DatumFieldValue { FieldType = field.Type, Display = field.Display };
                        value.SetValue(ToValue(field.Type, text));
                        fields.Add(value);
                    }
                    else if (Guid.TryParse(text, out var entity))
                    {
                        fields.Add(new DatumEntityField { FieldType = field.Type, Display = field.Display, Entity = entity });
                    }
                }
            }

            icon = GetIcon(descriptor);
            letter = GetLetter(registration, descriptor, items);
            return true;
        }

        /// <summary>
        /// The datum formatted at once; the fields of extended information get their value once
        /// the server answers.
        /// </summary>
        public FormattedDatum<TImage> GetFormattedDatumDelayLoaded(CorrelatedDatum datum)
        {
            // Icon, letter and descriptor are discarded here; callers get them through GetIcon and
            // GetLetter.
            if (!TryGetEvaluatedInformation(datum, out var title, out var description, out var fields, out _, out _, out _))
            {
                throw new InvalidOperationException($"No registration for the datum {new DatumKey(datum)}");
            }

            // The query is started but not awaited, so the datum is returned at once and these
            // fields keep IsLoaded false until it finishes.
            var extended = fields.Where(x => !string.IsNullOrEmpty(x.ExtendedKey)).ToList();
            if (extended.Count > 0)
            {
                LoadExtendedInformation(datum, extended);
            }

            return new FormattedDatum<TImage>(datum) { Title = title, Description = description, Fields = fields };
        }

        /// <summary>
        /// Null when no registration names the datum's type.
        /// </summary>
        public DatumIcon GetIcon(CorrelatedDatum datum)
        {
            return GetRegistration(datum, out var descriptor) == null ? null : GetIcon(descriptor);
        }

        public string GetLetter(CorrelatedDatum datum)
        {
            var registration = GetRegistration(datum, out var descriptor);
            return registration == null ? null : GetLetter(registration, descriptor, datum.ToExpando());
        }

        /// <summary>
        /// The image of that name among the descriptors' images; default when there is none.
        /// </summary>
        public TImage RetrieveImage(string name)
        {
            foreach (var registration in _registrationService.ListRegistrations())
            {
                // Registrations are scanned in listing order, and the first descriptor holding the
                // name wins. When images are not supported, the check short-circuits before any
                // descriptor is parsed and default is returned.
                if (_supportsImages && GetDescriptor(registration).Images?.TryGetValue(name, out var data) == true)
                {
                    // Convert.FromBase64String throws FormatException when the stored text is not
                    // base64.
                    return ExtractImage(Convert.FromBase64String(data));
                }
            }

            return default;
        }

        private DatumIcon GetIcon(DatumDescriptor descriptor)
        {
            var background = string.IsNullOrEmpty(descriptor.Background) ? DatumTemplator.DefaultBackgroundColor : ColorTranslator.FromHtml(descriptor.Background);
            var foreground = string.IsNullOrEmpty(descriptor.Foreground) ? DatumTemplator.DefaultForegroundColor : ColorTranslator.FromHtml(descriptor.Foreground);
            var icon = descriptor.Icon;
            if (string.IsNullOrEmpty(icon))
            {
                // Without icon text the result is an Image icon with null content, so only the
                // colours and the letter are left to draw.
                return new DatumIcon(null, IconType.Image, background, foreground);
            }

            if (icon.StartsWith(ShapePrefix, StringComparison.OrdinalIgnoreCase))
            {
                // On a platform without shapes, a shape yields a null icon rather than its raw
                // path text.
                return new DatumIcon(_supportsShapes ? ExtractShape(icon.Substring(ShapePrefix.Length)) : null, IconType.Image, background, foreground);
            }

            // Any other text is taken as a font icon name as it stands; it is not evaluated as a
            // template here.
            return new DatumIcon(icon, IconType.FontName, background, foreground);
        }

        private static string GetLetter(DatasourceRegistration registration, DatumDescriptor descriptor, IDictionary<string, object> items)
        {
            // A letter template that fails or gives empty text falls back to the type name's first
            // letter in upper case, so "vehicle" gives "V". A template may give more than one
            // character.
            if (ExpressionHelper.TryEvaluate(descriptor.Letter, items, null, out var letter) && !string.IsNullOrEmpty(letter))
            {
                return letter;
            }

            return string.IsNullOrEmpty(registration.PluginDatatypeName) ? null : registration.PluginDatatypeName.Substring(0, 1).ToUpperInvariant();
        }

        private DatasourceRegistration GetRegistration(CorrelatedDatum datum, out DatumDescriptor descriptor)
        {
            // The registrations are listed on every lookup. The first one that matches both source
            // role and data type is used.
            var registration = _registrationService.ListRegistrations()
                .FirstOrDefault(x => x.SourceRole == datum.SourceRole && x.PluginDatasourceType == datum.CorrelatedDatumType);
            descriptor = registration == null ? null : GetDescriptor(registration);
            return registration;
        }

        private DatumDescriptor GetDescriptor(DatasourceRegistration registration)
        {
            // A null descriptor is cached under the empty key, so it maps to a default descriptor.
            var json = registration.Descriptor ?? "";
            lock (_descriptors)
            {
                if (!_descriptors.TryGetValue(json, out var descriptor))
                {
                    // Deserializing the JSON text "null" returns null, hence the fallback. Invalid
                    // JSON throws out of the lock without adding a cache entry.
                    descriptor = (json.Length == 0 ? null : JsonConvert.DeserializeObject<DatumDescriptor>(json)) ?? new DatumDescriptor();
                    _descriptors.Add(json, descriptor);
                }

                return descriptor;
            }
        }

        /// <summary>
        /// Images come in base64; other values are shown as their text.
        /// </summary>
        private object ToValue(FieldType type, string text)
        {
            if (type == FieldType.Image)
            {
                // Empty text, or a platform without images, gives null instead of an image.
                return _supportsImages && !string.IsNullOrEmpty(text) ? ExtractImage(Convert.FromBase64String(text)) : null;
            }

            return text;
        }

        /// <summary>
        /// Wraps text as a value that is already loaded, so the title and description never raise
        /// Loaded afterwards.
        /// </summary>
        private static DatumFieldValue Loaded(string text)
        {
            var value = new DatumFieldValue();
            value.SetValue(text);
            return value;
        }

        /// <summary>
        /// Asks the server for the fields' extended information and sets their values; a field
        /// the server does not answer, or a failed query, leaves the value empty.
        /// </summary>
        private async void LoadExtendedInformation(CorrelatedDatum datum, List<DatumFieldValue> fields)
        {
            // Stays null when the query throws, so every field below is then set to null.
            List<ExtendedInformationQueryResponse> responses = null;
            try
            {
                var key = new DatumKey(datum);
                responses = await _sdk.QueryExtendedDatumInformation(fields.Select(x => new ExtendedInformationQueryTerm { Datum = key, Key = x.ExtendedKey }).ToList());
            }
            catch (Exception ex)
            {
                // The failure is traced instead of thrown, so the loop below still runs and the
                // fields' listeners are notified.
                Application.Current.Trace("The extended information of a datum could not be read", ex, this);
            }

            foreach (var field in fields)
            {
                // When several responses carry the same key, the first one is used.
                var response = responses?.FirstOrDefault(x => x.Key == field.ExtendedKey);
                field.SetValue(response?.Value == null ? null : ToValue(field.FieldType, response.Value));
            }
        }
    }
}
