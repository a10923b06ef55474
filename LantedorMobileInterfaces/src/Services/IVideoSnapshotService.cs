/*
 * Processes a video snapshot given as bytes, returning a success flag.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IVideoSnapshotService
    {
        Task<bool> ProcessSnapshot(byte[] snapshot);
    }
}
