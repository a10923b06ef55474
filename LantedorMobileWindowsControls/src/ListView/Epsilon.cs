/*
 * Holds one constant, 2^-52 as a double, the spacing of doubles just above 1.0.
 */
namespace Lantedor.Mobile.Windows.Controls.ListView
{
    internal struct Epsilon
    {
        public const double DoubleValue = 2.2204460492503131E-16;
    }
}
