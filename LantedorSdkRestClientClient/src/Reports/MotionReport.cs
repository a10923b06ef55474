namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// MotionReport class.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.CameraReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IMotionReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IBaseReport" />
    public class MotionReport : CameraReport, IMotionReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotionReport"/> class.
        /// </summary>
        public MotionReport()
            : base("v2/reports/Motions")
        {
            // Unlike VideoSequenceReport, this report is marked as not taking a streamed response.
            this.SupportStreamedResponse = false;
        }

        /// <summary>
        /// Gets or sets the motion threshold.
        /// </summary>
        /// <value>
        /// The motion threshold.
        /// </value>
        public int? MotionThreshold { get; set; }

        /// <inheritdoc />
        public async Task<ICameraEventReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            // Motion rows are parsed as camera events, so the result type must stay
            // CameraEventReportResult.
            CameraEventReportResult result = await client.QueryAsync<CameraEventReportResult>(this, token);
            return result;
        }

        /// <inheritdoc/>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            // MotionThreshold is appended after the base, area and camera parameters, and null is
            // passed through when it is unset.
            QueryHelper.BuildNullableElem(ref query, nameof(this.MotionThreshold), this.MotionThreshold);
        }
    }
}
