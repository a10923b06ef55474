/*
 * Spread radius, blur radius and color of a marker pin's shadow.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    public class MarkerShadowOptions
    {
        public double SpreadRadius;
        public double BlurRadius;
        public string Color;
    }
}
