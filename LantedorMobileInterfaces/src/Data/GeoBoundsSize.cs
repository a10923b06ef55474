namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Geo bounds size model
    /// </summary>
    public class GeoBoundsSize
    {
        /// <summary>
        /// Height
        /// </summary>
        public double Height { get; }

        /// <summary>
        /// Width
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="height">Height</param>
        /// <param name="width">Width</param>
        public GeoBoundsSize(double height, double width)
        {
            // Arguments are height then width, the reverse of the usual width, height order;
            // swapping them at a call site compiles silently.
            Height = height;
            Width = width;
        }
    }
}
