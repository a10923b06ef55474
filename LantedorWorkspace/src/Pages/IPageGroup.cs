namespace Lantedor.Workspace.Pages
{
    /// <summary>
    /// A page that groups other pages, which name it as their parent.
    /// </summary>
    public interface IPageGroup : IPage
    {
    }
}
