/*
 * Builds LicenseDetails from a FieldObject loaded with licence JSON, and checks which field each
 * flag reads and that mission control follows the number of incident managers.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xunit;

namespace Lantedor.Tests.MobileInterfaces
{
    public class LicenseDetailsTests
    {
        private static LicenseDetails Read(string json)
        {
            var fieldObject = new FieldObject();
            fieldObject.LoadFields(json);
            return new LicenseDetails(fieldObject);
        }

        [Fact]
        public void EachFlagIsReadFromItsFieldAndAMissingFieldReadsFalse()
        {
            // The flags and the fields differ in name: AccessControlEnabled reads
            // SynergisFeaturesEnabled, VideoEnabled reads OmnicastFeaturesEnabled, and
            // PlanManagerBasic, absent here, reads false.
            var licence = Read("{ \"SynergisFeaturesEnabled\": true, \"AutoVuFeaturesEnabled\": false, \"OmnicastFeaturesEnabled\": true, \"NumberOfIncidentManagers\": 2 }");

            Assert.True(licence.AccessControlEnabled);
            Assert.False(licence.AutoVuEnabled);
            Assert.True(licence.VideoEnabled);
            Assert.True(licence.MissionControlEnabled);
            Assert.False(licence.PlanManagerBasic);
        }

        [Fact]
        public void MissionControlNeedsAnIncidentManager()
        {
            Assert.False(Read("{ \"NumberOfIncidentManagers\": 0 }").MissionControlEnabled);
            // A null FieldObject is accepted and leaves mission control off.
            Assert.False(new LicenseDetails(null).MissionControlEnabled);
        }
    }
}
