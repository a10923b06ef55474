namespace Lantedor.Workspace.Components
{
    /// <summary>
    /// A component a module adds to the workspace.
    /// </summary>
    public interface IComponent
    {
    }
}
