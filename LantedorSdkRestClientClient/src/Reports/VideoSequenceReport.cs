namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// VideoSequenceReport class.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.CameraReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IVideoSequenceReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraReport" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IBaseReport" />
    public class VideoSequenceReport : CameraReport, IVideoSequenceReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoSequenceReport"/> class.
        /// </summary>
        public VideoSequenceReport()
            : base("v2/reports/VideoSequences")
        {
            // Marks this report as able to take a streamed response. MotionReport sets the same
            // flag to false.
            this.SupportStreamedResponse = true;
        }

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        /// <value>
        /// The precision.
        /// </value>
        public int? Precision { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether scan days only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if scan days only; otherwise, <c>false</c>.
        /// </value>
        public bool? ScanDaysOnly { get; set; }

        /// <inheritdoc />
        public async Task<ICameraSequenceReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            // The type argument decides how the response rows are parsed, so it must stay the
            // sequence result for this endpoint.
            CameraSequenceReportResult result = await client.QueryAsync<CameraSequenceReportResult>(this, token);
            return result;
        }

        /// <inheritdoc />
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            // Both options are nullable, and when left unset, null is what reaches
            // BuildNullableElem. They are appended after the area and camera lists.
            QueryHelper.BuildNullableElem(ref query, nameof(this.ScanDaysOnly), this.ScanDaysOnly);
            QueryHelper.BuildNullableElem(ref query, nameof(this.Precision), this.Precision);
        }
    }
}
