/*
 * IQrScanningServiceImp returns scanned text, while IQrScanningService returns a bool and
 * registers or unregisters handlers per action Guid. Each handler receives a command id, version
 * and parameters, and returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public delegate bool QrCodeCommandHandler(Guid commandId, int version, List<string> parameters);

    public interface IQrScanningService
    {
        Task<bool> ScanAsync(string title);
        void Register(Guid actionId, QrCodeCommandHandler handler);
        void Unregister(Guid actionId, QrCodeCommandHandler handler);
    }

    public interface IQrScanningServiceImp
    {
        Task<string> ScanAsync(string title);
    }
}
