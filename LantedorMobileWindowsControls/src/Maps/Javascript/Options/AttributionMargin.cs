/*
 * Holds the attribution control's margins as CSS lengths. Each double is formatted with the
 * current culture and given a px suffix, so 8 becomes "8px". ConvertToJson sends them to
 * setAttributionMargins.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    public class AttributionMargin
    {
        private static readonly string _pxSuffix = "px";

        public string Left { get; }

        public string Right { get; }

        public string Bottom { get; }

        public string Top { get; }

        public AttributionMargin(double left = 0, double top = 0, double right = 0, double bottom = 0)
        {
            Left = MarginToString(left);
            Top = MarginToString(top);
            Right = MarginToString(right);
            Bottom = MarginToString(bottom);
        }

        private string MarginToString(double margin)
        {
            return $"{margin}{_pxSuffix}";
        }
    }
}
