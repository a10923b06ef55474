namespace Lantedor.Mobile.Windows.Controls.Widgets.Views
{
    /// <summary>
    /// The widget features a type can take part in.
    /// </summary>
    public static class WidgetsFeature
    {
        public const string CallCenter = nameof(CallCenter);
    }
}
