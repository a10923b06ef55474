namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// An object representing a visitor image entity.
    /// </summary>
    public interface IVisitorImage: IFieldObject
    {
        /// <summary>
        /// Gets or sets the HasPicture Guid of a visitor image.
        /// </summary>
        Guid GuidValue { get; set; }

        /// <summary>
        /// Gets or sets the visitor image as a base64 data.
        /// </summary>
        string Data { get; set; }
    }
}
