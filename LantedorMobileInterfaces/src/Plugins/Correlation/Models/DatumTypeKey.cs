/*
 * Groups datums and registrations by kind. A datum and a registration give equal keys when their
 * source roles match and the datum's CorrelatedDatumType equals the registration's
 * PluginDatasourceType, so either can be used to look up the other.
 */
using System;

namespace Lantedor.Plugins.Correlation.Models
{
    /// <summary>
    /// Names a kind of datum: the role that sends it and its data type.
    /// </summary>
    public sealed class DatumTypeKey : IEquatable<DatumTypeKey>
    {
        public Guid SourceRole { get; }

        public Guid CorrelatedDatumType { get; }

        public DatumTypeKey(CorrelatedDatum datum)
        {
            SourceRole = datum.SourceRole;
            CorrelatedDatumType = datum.CorrelatedDatumType;
        }

        public DatumTypeKey(DatasourceRegistration registration)
        {
            SourceRole = registration.SourceRole;
            CorrelatedDatumType = registration.PluginDatasourceType;
        }

        public bool Equals(DatumTypeKey other)
        {
            return other != null && SourceRole == other.SourceRole && CorrelatedDatumType == other.CorrelatedDatumType;
        }

        public override bool Equals(object obj) => Equals(obj as DatumTypeKey);

        /// <summary>
        /// The hash uses the same two fields as Equals, as a dictionary or set key needs.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(SourceRole, CorrelatedDatumType);
    }
}
