namespace Lantedor
{
    public static class BoundsExtensions
    {
        /// <summary>
        /// The bounds grown (or shrunk) around their center by the factor; see GeoMath.Multiply.
        /// </summary>
        public static IBounds Multiply(this IBounds bounds, double factor)
        {
            return GeoMath.Multiply(bounds, factor);
        }
    }
}
