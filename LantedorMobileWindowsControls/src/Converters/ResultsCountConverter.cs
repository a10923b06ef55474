/*
 * Formats a result count as localized text, either from a single int binding or from a two-value
 * multi-binding of count and a has-more flag. Both paths end in the private Convert(int), which
 * builds the text from four localized strings kept in static fields. Because the fields are
 * static, every instance shares them. Each instance's OnCultureChanged handler reloads them when
 * ResourcesProvider raises Modified.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a count integer to a friendly string. Works with 1 or more result count values to produce appropriate text.
    /// 0 results = No results
    /// 1 results = 1 results
    /// more results available = 100+ results
    /// </summary>
    /// <seealso cref="IValueConverter" />
    public sealed class ResultsCountConverter : IValueConverter, IMultiValueConverter
    {
        private static string SuffixResultText = ResourcesProvider.GetString("STR_SUFFIX_RESULT");
        private static string SuffixResultsText = ResourcesProvider.GetString("STR_SUFFIX_RESULTS");
        private static string TooManyResultsText = ResourcesProvider.GetString("STR_TOO_MANY_RESULTS");
        private static string NoResultsText = ResourcesProvider.GetString("STR_NORESULTS");

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultsCountConverter"/> class.
        /// </summary>
        public ResultsCountConverter()
        {
            ResourcesProvider.Modified += OnCultureChanged;
        }

        ~ResultsCountConverter()
        {
            ResourcesProvider.Modified -= OnCultureChanged;
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            SuffixResultText = ResourcesProvider.GetString("STR_SUFFIX_RESULT");
            SuffixResultsText = ResourcesProvider.GetString("STR_SUFFIX_RESULTS");
            TooManyResultsText = ResourcesProvider.GetString("STR_TOO_MANY_RESULTS");
            NoResultsText = ResourcesProvider.GetString("STR_NORESULTS");
        }

        public bool IsCameraEventReport { get; set; }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = SuffixResultsText;

            // A non-int value yields the bare plural suffix with no number.
            return value is int count ? Convert(count) : text; 
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var text = SuffixResultsText;

            // Any input other than exactly two values with an int first yields an empty string.
            if (values != null && values.Length == 2 && values[0] is int count)
            {
                // When the second value is true, the count is ignored and the text is always 100+
                // followed by the plural suffix.
                if (values[1] is bool hasMore && hasMore)
                {
                    text = $"{100}+ {SuffixResultsText}";
                }
                else
                {
                    text = Convert(count);
                }
            }
            else
            {
                text = string.Empty;
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        private string Convert(int count)
        {
            // Zero or a negative count gives the no-results text. A count of 1 gives "1 " plus the
            // singular suffix, and 7 gives "7 " plus the plural suffix.
            return count > 0 ? $"{count} {(count == 1 ? SuffixResultText : SuffixResultsText)}" : $"{NoResultsText}";
        }
    }
}
