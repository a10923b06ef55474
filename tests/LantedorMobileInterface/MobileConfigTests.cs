/*
 * Reads the role configuration JSON into MobileConfig through RestParameter.BuildParam and checks
 * the typed values, the defaults for fields the JSON leaves out, and that writing and reading back
 * is stable. The second test follows the feature's two nested JSON strings, SpecificConfig and
 * ServerSpecificConfig, into the video configuration types through Json.NET, including the
 * defaults of a stream the JSON does not give.
 */
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xunit;

namespace Lantedor.Mobile.Interface.Tests
{
    public class MobileConfigTests
    {
        // The role configuration as the server answers GET /Mobile/roleConfig.
        private const string RoleConfigJson = @"{
            ""Version"": { ""Major"": 5, ""Minor"": 12, ""Build"": 1, ""Revision"": 3 },
            ""ApplicationPath"": ""Mobile"",
            ""TokenDuration"": 3600000,
            ""MaxNotificationsPerUser"": 20,
            ""Features"": [ {
                ""Descriptor"": { ""Id"": ""e50f0013-5eea-47f7-a012-eca4f2ce6bd7"", ""Version"": ""1.0.0.0"", ""Name"": ""Mobile Video"" },
                ""Enabled"": true,
                ""SpecificConfig"": ""{\""WifiConfig\"":{\""ResolutionWidth\"":1280,\""ResolutionHeigth\"":1024,\""Fps\"":10,\""Quality\"":\""High\""},\""MaxVideoSessions\"":4,\""AllowMJpeg\"":false}"",
                ""ServerSpecificConfig"": ""{\""MaxSequenceLength\"":60000}""
            } ],
            ""AdvancedSettings"": [ { ""Key"": ""SessionTimeout"", ""Value"": ""30"" } ]
        }";

        [Fact]
        public void MobileConfigIsReadFromTheRoleJsonAndWrittenBack()
        {
            var config = RestParameter.BuildParam<MobileConfig>(RoleConfigJson);

            Assert.Equal(new Version(5, 12, 1, 3), new Version(config.Version.Major, config.Version.Minor, config.Version.Build, config.Version.Revision));
            // TokenDuration is in milliseconds: 3600000 ms is exactly one hour.
            Assert.Equal(TimeSpan.FromHours(1), TimeSpan.FromMilliseconds(config.TokenDuration));
            Assert.Equal(20, config.MaxNotificationsPerUser);
            // The JSON has no HttpsPort, so 443 is MobileConfig's own default.
            Assert.Equal(443, config.HttpsPort);
            var feature = Assert.Single(config.Features);
            Assert.Equal(KnownFeatures.MobileVideoId, feature.Descriptor.Id);
            Assert.True(feature.Enabled);
            Assert.Equal("30", config.AdvancedSettings.Single(s => s.Key == "SessionTimeout").Value);

            // The comparison is between the first write and a second write of the re-read text,
            // not the source JSON, so key order and formatting may differ from the input but must
            // stay fixed after one pass.
            var written = config.ToString();
            Assert.Equal(written, RestParameter.BuildParam<MobileConfig>(written).ToString());
        }

        [Fact]
        public void VideoConfigsAreReadFromTheFeatureTheServerSends()
        {
            var feature = RestParameter.BuildParam<MobileConfig>(RoleConfigJson).Features.Single();

            // SpecificConfig is JSON held inside a JSON string, so it takes its own
            // deserialization after the role config is read.
            var video = JsonConvert.DeserializeObject<MobileVideoConfig>(feature.SpecificConfig);
            Assert.Equal(MobileStreamConfig.VideoQualityHigh, video.WifiConfig.Quality);
            // The key ResolutionHeigth in the JSON matches the property name letter for letter,
            // which Json.NET needs for 1024 to land in it.
            Assert.Equal((1280, 1024, 10), (video.WifiConfig.ResolutionWidth, video.WifiConfig.ResolutionHeigth, video.WifiConfig.Fps));
            // The JSON gives no CellularConfig, so its Low quality comes from the type's default.
            Assert.Equal(MobileStreamConfig.VideoQualityLow, video.CellularConfig.Quality);
            Assert.Equal(4, video.MaxVideoSessions);
            Assert.False(video.AllowMJpeg);

            // Once the cellular quality is set to native, the serialized round trip must answer 0
            // x 0 at 15 fps for the cellular stream, while the WiFi stream keeps 1280 x 1024 at
            // 10.
            video.CellularConfig.Quality = MobileStreamConfig.VideoQualityNative;
            var written = JsonConvert.DeserializeObject<MobileVideoConfig>(JsonConvert.SerializeObject(video));
            Assert.Equal((0, 0, 15), (written.CellularConfig.ResolutionWidth, written.CellularConfig.ResolutionHeigth, written.CellularConfig.Fps));
            Assert.Equal((1280, 1024, 10), (written.WifiConfig.ResolutionWidth, written.WifiConfig.ResolutionHeigth, written.WifiConfig.Fps));

            var streaming = JsonConvert.DeserializeObject<MobileVideoStreamingConfig>(feature.ServerSpecificConfig);
            // MaxSequenceLength is in milliseconds too: 60000 ms is one minute.
            Assert.Equal(TimeSpan.FromMinutes(1), TimeSpan.FromMilliseconds(streaming.MaxSequenceLength));
            // ServerSpecificConfig has no PortStartIndex, so 9000 is the type's default.
            Assert.Equal(9000, streaming.PortStartIndex);
        }
    }
}
