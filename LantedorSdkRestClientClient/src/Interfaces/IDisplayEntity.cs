/*
 * A request to display entities to recipients, with options to force the display, add an
 * annotation message, enable audio and set a nullable playback time.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDisplayEntity : IFieldObject
    {
        #region Properties
        IList<Guid> Recipients { get; set; }
        IList<Guid> Entities { get; set; }
        bool ForceDisplay { get; set; }
        string AnnotationMessage { get; set; }
        bool EnableAudio { get; set; }
        DateTime? PlaybackTime { get; set; }
        #endregion
    }
}
