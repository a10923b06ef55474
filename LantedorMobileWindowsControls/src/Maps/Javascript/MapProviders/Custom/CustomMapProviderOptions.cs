using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Custom
{
    /// <summary>
    /// The tile address of a custom provider.
    /// </summary>
    public class CustomMapProviderOptions : IMapProviderOptions
    {
        public string Url { get; set; }
    }
}
