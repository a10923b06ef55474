/*
 * Command contract whose Execute receives a parameter of type T.
 */
namespace Lantedor.Mobile.Core.Commands
{
    public interface IActionCommand<T>
    {
        void Execute(T parameter);
    }
}
