/*
 * Map provider kinds; Image carries a Text attribute that gives it the alternate name GenImage.
 */
using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders
{
    public enum MapProviderType
    {
        Default,
        Custom,
        Google,
        Bing,
        Esri,
        [Text("GenImage")]
        Image,
        WMS
    }
}
