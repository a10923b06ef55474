/*
 * Identifies one datum by value, so it can be used as a dictionary or set key. Two keys are equal
 * when role, data type and source id all match, and the hash combines the same three fields. The
 * datum constructor takes DataType from the datum's CorrelatedDatumType.
 */
using System;

namespace Lantedor.Plugins.Correlation.Models
{
    /// <summary>
    /// Names one datum: the role that sent it, its data type and its id within that source.
    /// </summary>
    public sealed class DatumKey : IEquatable<DatumKey>
    {
        public Guid SourceRole { get; }

        public Guid DataType { get; }

        public string SourceId { get; }

        public DatumKey(CorrelatedDatum datum) : this(datum.SourceRole, datum.CorrelatedDatumType, datum.SourceId)
        {
        }

        public DatumKey(Guid sourceRole, Guid dataType, string sourceId)
        {
            SourceRole = sourceRole;
            DataType = dataType;
            SourceId = sourceId;
        }

        public bool Equals(DatumKey other)
        {
            // SourceId is compared ordinally and case-sensitively, and two null ids count as
            // equal.
            return other != null && SourceRole == other.SourceRole && DataType == other.DataType && string.Equals(SourceId, other.SourceId);
        }

        public override bool Equals(object obj) => Equals(obj as DatumKey);

        public override int GetHashCode() => HashCode.Combine(SourceRole, DataType, SourceId);

        public override string ToString() => $"{SourceRole}/{DataType}/{SourceId}";
    }
}
