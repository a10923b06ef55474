// A stand-in for the Android root check on this machine: a desktop is no rooted phone.
using Lantedor.Mobile.Core.Services;

namespace AndroidHost
{
    public sealed class RootCheckService : IRootCheckService
    {
        public bool IsDeviceRootedOrJailBroken() => false;
    }
}
