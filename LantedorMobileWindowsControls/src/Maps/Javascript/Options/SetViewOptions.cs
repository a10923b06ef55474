namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    /// <summary>
    /// Inherits Animate, Duration, EasyLinearity and NoMoveStart from ZoomPanOptions, so one object
    /// carries both animation and padding settings.
    /// </summary>
    public class SetViewOptions : ZoomPanOptions
    {
        /// <summary>
        /// The top left padding associated with the SetView()  method.
        /// </summary>
        /// <remarks>
        /// Cannot be used simultaneously with <see cref="FitBoundsOptions.Padding"/>.
        /// </remarks>
        public double[] PaddingTopLeft = null;
        /// <summary>
        /// The bottom right padding associated with the SetView() method.
        /// </summary>
        /// <remarks>
        /// Cannot be used simultaneously with <see cref="FitBoundsOptions.Padding"/>
        /// </remarks>
        public double[] PaddingBottomRight = null;
        /// <summary>
        /// Sets the amount of padding in the top left corner of a map container that shouldn't be accounted for when setting the view to fit bounds.
        /// </summary>
        /// <remarks>
        /// Cannot be used simultaneously with <see cref="PaddingTopLeft"/> or <see cref="PaddingBottomRight"/>
        /// </remarks>
        public double[] Padding = null;
    }
}
