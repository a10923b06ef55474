using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represents a wearable camera.
    /// </summary>
    public interface IWearableCamera: IFieldObject
    {
        /// <summary>
        /// Gets the identifier of the camera.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets the latest pin that was confirmed by GMSP.
        /// </summary>
        string LastConfirmedPin { get; set; }

        /// <summary>
        /// Gets the manufacturer name of the camera.
        /// </summary>
        string Manufacturer { get; set; }

        /// <summary>
        /// Gets the camera model.
        /// </summary>
        string Model { get; set; }

        /// <summary>
        /// Gets the name of the camera.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets additional PINs that need to be verified by Security Center.
        /// </summary>
        IList<string> PinList { get; set; }

        /// <summary>
        /// Gets the serial number of the camera.
        /// </summary>
        string SerialNumber { get; set; }
    }
}
