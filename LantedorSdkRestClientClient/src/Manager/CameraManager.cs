using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Manager for camera entities, rooted at the v2/entities/Cameras path.
    /// </summary>
    public class CameraManager
        : EntityManager, ICameraManager
    {
        public CameraManager()
            : base("v2/entities/Cameras")
        {
        }

        /// <summary>
        /// Deletes a camera
        /// </summary>
        public Task<IRestResponse> DeleteCameraAsync(Guid cameraId, bool deleteVideoArchives, CancellationToken? token = default(CancellationToken?))
        {
            Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
            {
                return Task.FromResult(response);
            };

            var json = new FieldObject();
            json.SetField("CameraId", cameraId);
            // When true, the server is also asked to delete the camera's stored video.
            json.SetField("DeleteVideoArchives", deleteVideoArchives);

            return ExecuteRequestTransactionAsync<IRestResponse>("deletecamera", "POST", json.ToJson(), deserializeResponse, token);
        }

        /// <summary>
        /// Requests a thumbnail snapshot to the specified cameras
        /// </summary>
        public Task<List<IThumbnailResult>> GenerateThumbnailsAsync(List<IGenerateThumbnail> value, CancellationToken? token = default(CancellationToken?))
        {
            // Only 201 and 200 count as success. Any other status throws a RestResponseException
            // that carries just the status code.
            Func<IRestResponse, Task<List<IThumbnailResult>>> deserializeResponse = (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    var result = new List<IThumbnailResult>();
                    var array = response.GetArray();
                    foreach (var item in array)
                    {
                        var ThumbnailResult = new ThumbnailResult();
                        // Each array element is cast to JObject; a non-object element throws
                        // InvalidCastException.
                        ThumbnailResult.LoadFields((JObject)item);
                        result.Add(ThumbnailResult);
                    }
                    return Task.FromResult(result);
                }
                throw new RestResponseException(new RestResponse(response.StatusCode, false, null), null);
            };

            // The request list is serialized with JArray.FromObject, so a null list throws before
            // the request is sent.
            return ExecuteRequestTransactionAsync<List<IThumbnailResult>>("generatethumbnails", "POST", JArray.FromObject(value), deserializeResponse, token);
        }

        /// <summary>
        /// One thumbnail in the response. Context echoes the Context given in the matching request.
        /// </summary>
        public class ThumbnailResult
            : FieldObject, IThumbnailResult
        {
            /// <summary>
            /// Gets the camera that the thumbnail belongs to
            /// </summary>
            [Field("Camera")]
            public Guid Camera { get => GetField<Guid>(); set => SetField(value); }
            /// <summary>
            /// Gets the timestamp of the thumbnail
            /// </summary>
            [Field("Timestamp")]
            public DateTime Timestamp { get => GetField<DateTime>(); set => SetField(value); }
            /// <summary>
            /// Gets the thumbnail
            /// </summary>
            [Field("Thumbnail")]
            public byte[] Thumbnail
            {
                get
                {
                    // The thumbnail travels as a base64 string. The getter decodes it and throws
                    // FormatException on invalid base64. The initial empty string decodes to an
                    // empty array.
                    var base64Encoded = GetField();
                    return Convert.FromBase64String(base64Encoded);
                }
                set
                {
                    // A null array throws ArgumentNullException here.
                    string base64 = Convert.ToBase64String(value);
                    SetField(base64);
                }
            }
            /// <summary>
            /// Gets the client defined context
            /// </summary>
            [Field("Context")]
            public Guid Context { get => GetField<Guid>(); set => SetField(value); }
            [Field("LatestFrame")]
            public DateTime LatestFrame { get => GetField<DateTime>(); set => SetField(value); }

            /// <summary>
            /// Defaults for all fields: empty GUIDs, DateTime.MinValue timestamps and an empty
            /// thumbnail.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Camera", Guid.Empty);
                SetField("Timestamp", DateTime.MinValue);
                SetField("Thumbnail", "");
                SetField("Context", Guid.Empty);
                SetField("LatestFrame", DateTime.MinValue);
            }
        }

        /// <summary>
        /// One thumbnail request entry. Only Camera is required; every other field is optional.
        /// </summary>
        public class GenerateThumbnail
            : FieldObject, IGenerateThumbnail
        {
            /// <summary>
            /// Gets the unique camera entity ID
            /// </summary>
            [Field("Camera")]
            public Guid Camera { get => GetField<Guid>(); set => SetField(value); }
            /// <summary>
            /// Optional. Gets the videoframe date&time of the thumbnail.
            /// </summary>
            [Field("Timestamp")]
            public DateTime Timestamp { get => GetField<DateTime>(); set => SetField(value); }
            /// <summary>
            /// Optional. Gets the requested width for the thumbnailize
            /// </summary>
            [Field("Width")]
            public int Width { get => GetField<int>(); set => SetField(value); }
            /// <summary>
            /// Optional. Gets the timeout value (im milliseconds) if the Timestamp was sent out of live/archiving videoframes
            /// </summary>
            [Field("Timeout")]
            public int Timeout { get => GetField<int>(); set => SetField(value); }
            /// <summary>
            /// Optional. Gets the request Context - a response will be sent back with the same Context.
            /// </summary>
            [Field("Context")]
            public Guid Context { get => GetField<Guid>(); set => SetField(value); }
            /// <summary>
            /// Optional. Gets whether the snapshot was taken at a precise time (true) or if it's considered a live frame being null/not specified or current time (false).
            /// A precise time frame will take into account the camera recording state and processing delays.
            /// </summary>
            [Field("IsHighPrecision")]
            public bool IsHighPrecision { get => GetField<bool>(); set => SetField(value); }

            /// <summary>
            /// All fields are set, so the optional ones are still sent: MinValue timestamp, zero
            /// width, zero timeout and an empty context.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Camera", Guid.Empty);
                SetField("Timestamp", DateTime.MinValue);
                SetField("Width", 0);
                SetField("Timeout", 0);
                SetField("Context", Guid.Empty);
                SetField("IsHighPrecision", false);
            }
        }

    }
}
