/*
 * A field object that places one item on a map. It holds position as latitude and longitude, size
 * as relative height and width, rotation, a type Guid and free-form data. It also holds optional
 * file and link Guids, per-state colors, and field-of-view settings.
 */
using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IMapObject : IFieldObject
    {
        #region Properties 
        Guid GuidValue { get; set; }

        string Data { get; set; }

        /// <summary>
        /// File and Link are nullable Guids, so null is a legal value for them, unlike GuidValue
        /// and Type.
        /// </summary>
        Nullable<Guid> File { get; set; }

        double Latitude { get; set; }

        Nullable<Guid> Link { get; set; }

        double Longitude { get; set; }

        double RelativeHeight { get; set; }

        double RelativeWidth { get; set; }

        double Rotation { get; set; }

        /// <summary>
        /// ShowFov sits beside the five Fov doubles, and the interface does not tie their values to
        /// it.
        /// </summary>
        bool ShowFov { get; set; }

        double FovDistance { get; set; }

        double FovMaxDistance { get; set; }

        double FovElevation { get; set; }

        double FovOrientation { get; set; }

        double FovWidth { get; set; }

        Guid Type { get; set; }

        IList<IStateColor> StateColors { get; set; }
        #endregion
    }
}
