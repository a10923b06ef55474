/*
 * Fixed ids of the server's correlation custom reports, kept in one place so every caller asks for
 * a report by the same id.
 */
using System;

namespace Lantedor.Plugins.Correlation.Constants
{
    /// <summary>
    /// Ids of the server's correlation custom reports.
    /// </summary>
    public static class QueryIds
    {
        /// <summary>
        /// Each is static readonly rather than const because a Guid cannot be a compile-time
        /// constant.
        /// </summary>
        public static readonly Guid ListAllDatasourcesQueryGuid = new Guid("ee8cecf0-8e0d-4d62-950a-470f91876080");

        public static readonly Guid GetAllCorrelatedDataQueryGuid = new Guid("c7987d9e-cdd8-4e62-89b9-f07025de61f3");

        public static readonly Guid GetCorrelatedDataForTypesQueryGuid = new Guid("aaf2363d-51c1-4078-918e-6b43e9d5f7c0");

        public static readonly Guid GetDatumsByIdReportId = new Guid("2de4b922-89c0-4f64-9697-8197236c419c");

        public static readonly Guid DefaultTextSearchReportId = new Guid("6d1d2510-c956-4bbb-8bcd-9beb0685796e");

        public static readonly Guid GetExtendedInformationQueryGuid = new Guid("5b3f0e6a-9c41-4d7e-a2b8-1f6d3c8e7a90");
    }
}
