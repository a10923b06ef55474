namespace Lantedor.Workspace.Resources
{
    /// <summary>
    /// Texts the widgets of entities share.
    /// </summary>
    public static class EntityResources
    {
        /// <summary>
        /// Stands between the states a widget's title shows.
        /// </summary>
        public static string WidgetTitleSeparator => " | ";
    }
}
