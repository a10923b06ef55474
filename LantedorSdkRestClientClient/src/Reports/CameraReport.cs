namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// CameraReport class.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.BaseReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IBaseReport" />
    public abstract class CameraReport : BaseReport, ICameraReport
    {
        /// <summary>
        /// Gets or sets the areas.
        /// </summary>
        /// <value>
        /// The areas.
        /// </value>
        public List<Guid> Areas { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Gets or sets the cameras.
        /// </summary>
        /// <value>
        /// The cameras.
        /// </value>
        public List<Guid> Cameras { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraReport"/> class.
        /// </summary>
        /// <param name="url">The URL.</param>
        public CameraReport(string url)
            : base(url)
        {
        }

        /// <inheritdoc/>
        internal override void BuildQuery(ref StringBuilder query)
        {
            // Base parameters are written first, then Areas, then Cameras. Subclasses call this
            // before adding their own parameters, so theirs always come after these. Both lists
            // start empty rather than null.
            base.BuildQuery(ref query);
            QueryHelper.BuildElemList(ref query, nameof(this.Areas), this.Areas);
            QueryHelper.BuildElemList(ref query, nameof(this.Cameras), this.Cameras);
        }
    }
}
