/*
 * Declares the payload type id for Mission Control incidents and a list of known supported types
 * that starts with only that id.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface
{
    public static class CustomNotificationTypes
    {
        public static readonly Guid MissionControlIncident = new Guid("{8B49DFF4-D5FE-4A33-8FB4-6D51B7F6DB4C}");

        public static List<Guid> KnownSupportedTypes = new List<Guid>() { MissionControlIncident };
    }
}
