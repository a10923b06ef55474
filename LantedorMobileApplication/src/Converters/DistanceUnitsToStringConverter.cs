/*
 * Maps the Imperial and Metric distance units to their resource strings and back, using an exact,
 * case-sensitive comparison.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using Lantedor.Workspace.Common;
using System;
using System.Text;

namespace Lantedor.Mobile.Application.Converters
{
    public sealed class DistanceUnitsToStringConverter : ValueConverter<DistanceUnits, string>
    {
        public override string Convert(DistanceUnits value)
        {
            switch (value)
            {
                case DistanceUnits.Imperial:
                    return ResourcesProvider.GetString(ResourceTextID.STR_IMPERIAL);

                case DistanceUnits.Metric:
                    return ResourcesProvider.GetString(ResourceTextID.STR_METRIC);
            }

            // Any other enum value converts to an empty string.
            return string.Empty;

        }

        public override DistanceUnits ConvertBack(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value == ResourcesProvider.GetString(ResourceTextID.STR_IMPERIAL))
                {
                    return DistanceUnits.Imperial;
                }

                if (value == ResourcesProvider.GetString(ResourceTextID.STR_METRIC))
                {
                    return DistanceUnits.Metric;
                }
            }

            // Null, empty and unrecognized strings fall back to Imperial, so the empty string
            // produced above does not convert back to the value it came from.
            return DistanceUnits.Imperial;
        }
    }
}
