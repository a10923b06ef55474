/*
 * Carries the outcome of a camera activation request and converts it to and from JSON. The outcome
 * is either success with the unit that took the command, or failure with an error message.
 * Instances come only from the two factories or from FromJSon.
 */
using System;
using Newtonsoft.Json.Linq;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Client.Model
{
    public class CameraActivationResponse
    {
        public bool Success { get; }

        /// <summary>
        /// UnitId responsible for taking command of activation issued by the mobile client
        /// </summary>
        public Guid UnitId { get; }

        /// <summary>
        /// When Success is false, this message indicates the encountered error
        /// </summary>
        public string Error { get; }

        /// <summary>
        /// Private, so each instance is built by FromSuccess, FromError or FromJSon.
        /// </summary>
        private CameraActivationResponse(bool success, Guid unit, string error)
        {
            Success = success;
            UnitId = unit;
            Error = error;
        }
        public static CameraActivationResponse FromSuccess(Guid unitId)
        {
            // A success carries an empty error string rather than null.
            return new CameraActivationResponse(true, unitId, string.Empty);
        }

        public static CameraActivationResponse FromError(string error)
        {
            // Failures carry Guid.Empty as UnitId.
            return new CameraActivationResponse(false, Guid.Empty, error);
        }

        public JObject ToJson()
        {
            return new JObject
            {
                {"Success", this.Success},
                {"UnitId", this.UnitId},
                {"Error", this.Error},
            };
        }

        /// <summary>
        /// Reads the same keys ToJson writes, since nameof gives the literal property names, so a
        /// response survives the round trip.
        /// </summary>
        public static CameraActivationResponse FromJSon(JObject jObject)
        {
            var success = jObject.SelectBoolToken(nameof(Success)).Value;
            var unit = jObject.SelectGuidToken(nameof(UnitId)).Value;
            var error = jObject.SelectStringToken(nameof(Error));
            return new CameraActivationResponse(success, unit, error);
        }
    }
}
