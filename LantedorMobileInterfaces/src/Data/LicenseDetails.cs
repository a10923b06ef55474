/*
 * Exposes license flags and identifiers read by field name from a backing field object. When that
 * object is null, every property falls back to false, 0 or null.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// License Details object.
    /// </summary>
    public class LicenseDetails
    {
        private readonly IFieldObject _fieldObject;

        public bool AccessControlEnabled => _fieldObject?.GetField<bool>("SynergisFeaturesEnabled") ?? false;

        public bool AutoVuEnabled => _fieldObject?.GetField<bool>("AutoVuFeaturesEnabled") ?? false;

        /// <summary>
        /// True only when the incident manager count is positive. A missing backing object gives 0,
        /// so the result is false.
        /// </summary>
        public bool MissionControlEnabled => ( _fieldObject?.GetField<int>("NumberOfIncidentManagers") ?? 0 ) > 0;

        /// <summary>
        /// String fields use the untyped getter and yield null when the backing object is null.
        /// </summary>
        public string MobileGpnsActivationToken => _fieldObject?.GetField("MobileGpnsActivationToken");

        public string PackageName => _fieldObject?.GetField("szPackageName");

        public bool PlanManagerBasic => _fieldObject?.GetField<bool>("PlanManagerBasic") ?? false;

        public string SystemId => _fieldObject?.GetField("szSystemID");

        public int Version => _fieldObject?.GetField<int>("Version") ?? 0;

        public bool VideoEnabled => _fieldObject?.GetField<bool>("OmnicastFeaturesEnabled") ?? false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldObject">The field object backing this structure.</param>
        public LicenseDetails( IFieldObject fieldObject )
        {
            _fieldObject = fieldObject;
        }
    }
}
