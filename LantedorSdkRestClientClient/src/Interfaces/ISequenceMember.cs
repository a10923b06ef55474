namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The sequence member object.
    /// </summary>
    public interface ISequenceMember : IFieldObject
    {
        /// <summary>
        /// Gets or sets the Id field.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Gets or sets Camera associated with the member.
        /// </summary>
        Guid CameraId { get; set; }

        /// <summary>
        /// Gets or sets dwell of the member.
        /// </summary>
        int? Dwell { get; set; }

        /// <summary>
        /// Gets or sets command to be executed during the dwell.
        /// </summary>
        string Command { get; set; }

        /// <summary>
        /// Gets or sets auxiliary to be executed during the dwell.
        /// </summary>
        string Auxiliary { get; set; }

        /// <summary>
        /// Gets or sets command number.
        /// </summary>
        int? CommandNumber { get; set; }

        /// <summary>
        /// Gets or sets auxiliary number.
        /// </summary>
        int? AuxiliaryNumber { get; set; }
    }
}
