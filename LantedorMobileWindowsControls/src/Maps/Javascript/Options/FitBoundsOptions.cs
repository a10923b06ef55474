namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    /// <summary>
    /// Padding and the PaddingTopLeft/PaddingBottomRight pair are alternatives; set one form or the
    /// other, not both.
    /// </summary>
    public class FitBoundsOptions
    {
        /// <summary>
        /// The top left padding associated with the SetView() method.
        /// </summary>
        /// <remarks>
        /// Cannot be used simultaneously with <see cref="Padding"/>.
        /// </remarks>
        public double[] PaddingTopLeft = null;
        /// <summary>
        /// The bottom right padding associated with the SetView() method.
        /// </summary>
        /// <remarks>
        /// Cannot be used simultaneously with <see cref="Padding"/>
        /// </remarks>
        public double[] PaddingBottomRight = null;
        /// <summary>
        /// Sets the amount of padding in the top left corner of a map container that shouldn't be accounted for when setting the view to fit bounds.
        /// </summary>
        /// <remarks>
        /// Cannot be used simultaneously with <see cref="PaddingTopLeft"/> or <see cref="PaddingBottomRight"/>
        /// </remarks>
        public double[] Padding = null;
        /// <summary>
        /// Sets a maximum zoom limit associated with fit bounds functions like SetView()
        /// </summary>
        public int? MaxZoom = null;
    }
}
