/*
 * Callbacks for gaining a connection, with its ConnectionInfo, and for losing it.
 */
namespace Lantedor.Mobile.Core
{
    public interface IConnectionAware
    {
        void OnConnected(ConnectionInfo info);
        void OnDisconnected();
    }
}
