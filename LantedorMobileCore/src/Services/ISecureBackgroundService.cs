/*
 * Switches the secure background on or off with a single flag.
 */
namespace Lantedor.Mobile.Core.Services
{
    public interface ISecureBackgroundService
    {
        void SetEnabled(bool enabled);
    }
}
