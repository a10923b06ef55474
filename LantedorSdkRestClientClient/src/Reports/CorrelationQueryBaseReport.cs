/*
 * Common base for the correlation reports: it passes the endpoint path to BaseReport and adds no
 * query parameters beyond the base ones.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Text;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public abstract class CorrelationQueryBaseReport : BaseReport, ICorrelationQueryBaseReport
    {
        public CorrelationQueryBaseReport(string url) : base(url) { }
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
        }
    }
}
