using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options.Enums;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    /// <summary>
    /// IconBase64, IconKey and IconText are alternative ways to fill the pin.
    /// </summary>
    public class MarkerIconOptions
    {
        /// <summary>
        /// Defines the style of the pin (ie the sahpe and the color used to display the background of the pin)
        /// </summary>
        public MarkerIconStyle Style;

        /// <summary>
        /// Image key registered in the map to be displayed in the pin (instead of iconText
        /// </summary>
        public string IconKey;

        /// <summary>
        /// Base 64 image to be displayed as an icon in the pin (instead of iconKey and iconText)
        /// </summary>
        public string IconBase64;
        public string IconText;

        /// <summary>
        /// The css class associated with the icon. This property is associated with the 'Class' CSS Property, more granularity can be achieved via additional CustomOptions. Ex: margin-left: -10px
        /// </summary>
        public string IconClassName;

        /// <summary>
        /// Pin color. This property is associated with the 'Background-color' css property. 
        /// </summary>
        public string Color;
        public string ClassName;
        public string BorderColor;
        public string BorderThickness;
        public double[] IconSize;
        public MarkerShadowOptions Shadow;
        /// <summary>
        /// Sets an overlay overtop the pin. Overlays are used to display additional information (such as status indicators)
        /// </summary>
        public MarkerOverlayOptions Overlay = null;


    }
}
