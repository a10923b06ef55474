/*
 * Describes a correlation extended-field request. The caller fills Fields with routed field
 * descriptors, and QueryAsync hands the report to the client. The reply is parsed into a
 * CorrelationExtendedFieldReportResult. BuildQuery adds the Fields list on top of whatever the
 * base correlation query writes. The nested field type keeps its values in the FieldObject store,
 * keyed by property name, instead of in backing fields.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CorrelationExtendedFieldReport : CorrelationQueryBaseReport, ICorrelationExtendedFieldReport
    {
        /// <summary>
        /// Starts empty rather than null and has a protected setter, so callers add descriptors to
        /// this list instead of replacing it.
        /// </summary>
        public List<ICorrelationRoutedExtendedField> Fields { get; protected set; } = new List<ICorrelationRoutedExtendedField>();
        public CorrelationExtendedFieldReport() : base("v2/reports/CorrelationExtendedField")
        {
            SupportStreamedResponse = true;
        }
        public async Task<ICorrelationExtendedFieldReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ))
        {
            CorrelationExtendedFieldReportResult result = await client.QueryAsync<CorrelationExtendedFieldReportResult>(this, token);
            return result;
        }
        /// <summary>
        /// The base parameters are written first, and the Fields list is appended after them under
        /// the name "Fields".
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildFieldObjectList<ICorrelationRoutedExtendedField>(ref query, nameof(Fields), Fields);
        }

        public class CorrelationRoutedExtendedField : FieldObject, ICorrelationRoutedExtendedField 
        {
            [Field(nameof(SourceRole))]
            public Guid SourceRole
            {
                get => GetField<Guid>(nameof(SourceRole));
                set => SetField(value, nameof(SourceRole));
            }

            [Field(nameof(DataType))]
            public Guid DataType
            {
                get => GetField<Guid>(nameof(DataType));
                set => SetField(value, nameof(DataType));
            }

            [Field(nameof(OriginalId))]
            public string OriginalId
            {
                get => GetField(nameof(OriginalId));
                set => SetField(value, nameof(OriginalId));
            }

            [Field(nameof(AcceptedKeys))]
            public IList<string> AcceptedKeys
            {
                get => GetFieldArray<string>(nameof(AcceptedKeys));
                set => SetFieldArray(value, nameof(AcceptedKeys));
            }

            /// <summary>
            /// After the base defaults, sets all four properties to empty values (empty Guid, empty
            /// string, empty list), so an initialized field has every entry present in the store.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                this.SetField(nameof(SourceRole), Guid.Empty);
                this.SetField(nameof(DataType), Guid.Empty);
                this.SetField(nameof(OriginalId), "");
                this.SetFieldArray<string>(nameof(AcceptedKeys), new List<string>{});
            }
        }
    }
}
