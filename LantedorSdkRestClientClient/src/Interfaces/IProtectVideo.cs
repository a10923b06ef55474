/*
 * Describes a video protection request over a time range from Start to Stop, with an optional
 * Duration and a Protect flag.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Archiver, Omnicast, ProtectVideo, Review
    /// </summary>
    public interface IProtectVideo : IFieldObject
    {
        DateTime Start
        {
            get;
            set;
        }

        DateTime Stop
        {
            get;
            set;
        }

        /// <summary>
        /// Duration is nullable, so it can be left out while Start and Stop are still set, and the
        /// interface does not tie its value to them.
        /// </summary>
        int? Duration
        {
            get;
            set;
        }

        bool Protect
        {
            get;
            set;
        }
    }
}
