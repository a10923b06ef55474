namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    /// <summary>
    /// How the entity browser is shown: on its own, or flat inside another view.
    /// </summary>
    public enum EntityBrowserMode
    {
        Default,
        Flat
    }
}
