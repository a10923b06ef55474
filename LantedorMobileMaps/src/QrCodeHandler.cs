/*
 * Connects QR-code scanning to map selection: Initialize stores the DryIoc container and registers
 * a handler for the locate-camera command, which parses a GUID from the command and asks the map
 * service to select it. Initialize must run first, since both methods resolve services from the
 * stored container.
 */
using System;
using System.Collections.Generic;
using DryIoc;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Maps
{
    public static class QrCodeHandler
    {
        private static IContainer _container;

        public static void Initialize(IContainer container)
        {
            _container = container;
            var scanner = GetService<IQrScanningService>();
            scanner?.Register(QrCodeCommands.LocateCamera, OnQrCommandLocateCameraHandler);
        }

        private static TService GetService<TService>()
        {
            return _container.Resolve<TService>(IfUnresolved.ReturnDefault);
        }

        private static bool OnQrCommandLocateCameraHandler(Guid commandId, int version, List<string> parameters)
        {
            if (version != 1 || parameters.Count < 1)
                return false;

            if (!Guid.TryParse(parameters[0], out var guid))
                return false;

            var mapService = GetService<IMapService>();
            if (mapService == null)
                return false;

            // Not awaited, so the command is reported handled as soon as selection starts,
            // whatever its outcome.
            mapService.SelectAsync(guid);
            return true;    // stop processing
        }
    }
}
