/*
 * A report result with column info keyed by column name and rows held as JSON objects.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomReportResult : IReportResult
    {
        #region Properties
        Dictionary<string, IColumnInfo> Columns { get; }
        List<JObject> Results { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Looks up a column by its name and returns an int.
        /// </summary>
        int FindColumn(string columnName);
        #endregion

    }
}
