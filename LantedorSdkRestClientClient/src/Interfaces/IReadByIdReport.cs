namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The LPR read report.
    /// </summary>
    public interface IReadByIdReport : IBaseReport
    {
        /// <summary>
        /// Gets or sets the PlateRecognition:ReadGuid Configuration File entry.
        /// </summary>
        Guid? ReadId { get; set; }

        /// <summary>
        /// Gets or sets the PlateRecognition:ReadRetention Configuration File entry.
        /// </summary>
        TimeSpan? ReadRetention { get; set; }

        /// <summary>
        /// Gets or sets the PlateRecognition:RetrieveImagesOptions Configuration File entry.
        /// </summary>
        string RetrieveImagesOptions { get; set; }

        /// <summary>
        /// Gets the PlateRecognition:SourceGuid Configuration File entry.
        /// </summary>
        List<Guid> Sources { get; }
    }
}
