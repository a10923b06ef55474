/*
 * Displays export formats: Plaintext uses a resource string and every other value shows its enum
 * name, which ConvertBack parses back into the enum.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Diagnostics;
using Lantedor.Resources;
using System;

namespace Lantedor.Mobile.Application.Converters
{
    public class ExportFormatToStringConverter : ValueConverter<ExportFormat, string>
    {
        public override string Convert(ExportFormat value)
        {
            switch (value) //Export format should not change base on regions
            {
                case ExportFormat.Plaintext:
                    return ResourcesProvider.GetString(ResourceTextID.STR_EXPORT_FORMAT_PLAINTEXT);
            }
            return value.ToString();
        }

        public override ExportFormat ConvertBack(string value)
        {
            if (value == ResourcesProvider.GetString(ResourceTextID.STR_EXPORT_FORMAT_PLAINTEXT))
            {
                return ExportFormat.Plaintext;
            }

            ExportFormat exportFormat;
            // Enum.TryParse with this overload is case-sensitive and also accepts numeric strings
            // such as "0"; null or unmatched text fails.
            if (Enum.TryParse(value, out exportFormat))
            {
                return exportFormat;
            }

            // Unlike the other converters, this one has no fallback value, so unmatched input
            // throws.
            throw new InvalidCastException($"Unable to cast {value} to enum ExportFormat");
        }
    }
}
