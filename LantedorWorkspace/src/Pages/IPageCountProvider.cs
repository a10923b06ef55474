namespace Lantedor.Workspace.Pages
{
    /// <summary>
    /// Gives the count of items shown beside a page in the menu.
    /// </summary>
    public interface IPageCountProvider
    {
        int ItemCount { get; }
    }
}
