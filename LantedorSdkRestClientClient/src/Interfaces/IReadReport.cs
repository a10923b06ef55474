namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The LPR read report.
    /// </summary>
    public interface IReadReport : IBaseReport
    {
        /// <summary>
        /// Gets or sets the PlateRecognition:HitsOnly Configuration File entry.
        /// </summary>
        bool? IsHit { get; set; }

        /// <summary>
        /// Gets or sets the PlateRecognition:FilterOnIsProtected Configuration File entry.
        /// </summary>
        bool? IsProtected { get; set; }

        /// <summary>
        /// Gets or sets the PlateRecognition:OrderResultByTimestampAscending Configuration File entry.
        /// </summary>
        bool? OrderResultByTimestampAscending { get; set; }

        /// <summary>
        /// Gets or sets the PlateRecognition:PartialMatchPlates Configuration File entry.
        /// </summary>
        bool? PartialMatchPlates { get; set; }

        /// <summary>
        /// Gets the PlateRecognition:Plate Configuration File entry.
        /// </summary>
        List<string> Plates { get; }

        /// <summary>
        /// Gets the PlateRecognition:ReadId Configuration File entry.
        /// </summary>
        List<Guid> ReadIds { get; }

        /// <summary>
        /// Gets or sets the PlateRecognition:RetrieveImagesOptions Configuration File entry.
        /// </summary>
        string RetrieveImagesOptions { get; set; }

        /// <summary>
        /// Gets the PlateRecognition:RuleGuid Configuration File entry.
        /// </summary>
        List<Guid> Rules { get; }

        /// <summary>
        /// Gets the PlateRecognition:SourceGuid Configuration File entry.
        /// </summary>
        List<Guid> Sources { get; }

        /// <summary>
        /// Gets the PlateRecognition:UnitGuid Configuration File entry.
        /// </summary>
        List<Guid> Units { get; }

        /// <summary>
        /// Gets the PlateRecognition:UserGroupGuid Configuration File entry.
        /// </summary>
        List<Guid> Usergroups { get; }

        /// <summary>
        /// Gets the PlateRecognition:UserGuid Configuration File entry.
        /// </summary>
        List<Guid> Users { get; }
    }
}
