namespace Lantedor.Sdk.Rest.Client.Client.Queries
{
    using System.Collections.Generic;
    using System.Text;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Lantedor.Sdk.Rest.Client.Queries;

    /// <summary>
    /// QueryFilter class.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Queries.EntityQuery" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IQueryFilter" />
    public class QueryFilter : EntityQuery, IQueryFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFilter"/> class.
        /// </summary>
        /// <param name="columns">The columns.</param>
        public QueryFilter(string columns)
        {
            // A null or empty column string falls back to requesting only the Id field.
            if (!string.IsNullOrEmpty(columns))
            {
                this.Fields = new List<string>(new FieldList(columns).Fields);
            }
            else
            {
                this.Fields = new List<string>(new FieldList("Id").Fields);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFilter"/> class.
        /// </summary>
        /// <param name="columns">The columns.</param>
        public QueryFilter(params string[] columns)
        {
            // Calling with no arguments gives an empty array, which also falls back to Id.
            if (columns.Length > 0)
            {
                this.Fields = new List<string>(new FieldList(columns).Fields);
            }
            else
            {
                this.Fields = new List<string>(new FieldList("Id").Fields);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            this.BuildQuery(ref builder);

            var query = builder.ToString();
            // Keeps only the text after the first '?', so "path?a=1&b=2" becomes "a=1&b=2".
            // BuildQuery must emit a '?', because IndexOf returns -1 otherwise and Substring(-1)
            // throws.
            query = query.Substring(query.IndexOf('?')).TrimStart('?');
            return query;
        }
    }
}
