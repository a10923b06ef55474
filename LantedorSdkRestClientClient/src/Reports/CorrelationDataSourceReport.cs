/*
 * Describes a correlation query around a point, within a time window and radius, narrowed by a
 * list of extra search parameters. Concrete reports extend it and supply their endpoint URL. Query
 * building chains to the base report, then appends each filter under its property name, writing
 * the parameter list as field objects. The nested parameter type keeps its five string values in
 * the field store it inherits, keyed by property name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public abstract class CorrelationDataSourceReport : CorrelationQueryBaseReport, ICorrelationDataSourceReport
    {
        public ICoordinate CenterPoint { get; set; }

        public DateTime? ReferenceTimeUtc { get; set; }

        public double? Radius { get; set; }

        public TimeSpan? TimeWindow { get; set; }

        /// <summary>
        /// Starts as an empty list with a protected setter, so callers fill this instance rather
        /// than replacing it.
        /// </summary>
        public List<ICorrelationSearchParameter> AdditionalParameters { get; protected set;} = new List<ICorrelationSearchParameter>();

        public Guid? DataType { get; set; }

        public CorrelationDataSourceReport(string url)
            : base(url)
        {
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            // Base elements are appended first, and the fields below follow in this fixed order.
            base.BuildQuery(ref query);

            QueryHelper.BuildFieldObjectElem(ref query, nameof(CenterPoint), CenterPoint);
            QueryHelper.BuildNullableElem(ref query, nameof(ReferenceTimeUtc), ReferenceTimeUtc);
            QueryHelper.BuildNullableElem(ref query, nameof(Radius), Radius);
            QueryHelper.BuildNullableElem(ref query, nameof(TimeWindow), TimeWindow);
            QueryHelper.BuildFieldObjectList(ref query, nameof(AdditionalParameters), AdditionalParameters);
            QueryHelper.BuildNullableElem(ref query, nameof(DataType), DataType);
        }

        /// <summary>
        /// Holds one search condition. Each property reads and writes the inherited field store
        /// through the key in its Field attribute, which matches the property's own name.
        /// </summary>
        public class CorrelationSearchParameter : FieldObject, ICorrelationSearchParameter
        {
            [Field(nameof(CorrelationSearchParameter.FieldName))]
            public string FieldName
            {
                get => GetField<string>();
                set => SetField(value);
            }

            [Field(nameof(CorrelationSearchParameter.Value))]
            public string Value
            {
                get => GetField<string>();
                set => SetField(value);
            }

            [Field(nameof(CorrelationSearchParameter.VariableValueFieldName))]
            public string VariableValueFieldName
            {
                get => GetField<string>();
                set => SetField(value);
            }

            [Field(nameof(CorrelationSearchParameter.Comparison))]
            public string Comparison
            {
                get => GetField<string>();
                set => SetField(value);
            }

            [Field(nameof(CorrelationSearchParameter.ValueType))]
            public string ValueType
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// Stores each of the five fields as an empty string, so every key exists in the store
            /// instead of being left unset.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(FieldName), "");
                SetField(nameof(Value), "");
                SetField(nameof(VariableValueFieldName), "");
                SetField(nameof(Comparison), "");
                SetField(nameof(ValueType), "");
            }
        }
    }
}
