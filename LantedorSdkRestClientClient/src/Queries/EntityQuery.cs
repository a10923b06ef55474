namespace Lantedor.Sdk.Rest.Client.Queries
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// A query on the server's entities: by ids, by types, returning the given fields.
    /// Its request is GET v2/Entities?Guids=...&amp;EntityTypes=...&amp;Fields=...
    /// </summary>
    public class EntityQuery : IEntityQuery
    {
        public const string EntitiesPath = "v2/Entities";

        public List<string> Fields { get; set; } = new List<string>();

        public List<Guid> Guids { get; set; } = new List<Guid>();

        public List<string> EntityTypes { get; set; } = new List<string>();

        public string Name { get; set; }

        public int? Page { get; set; }

        public int? PageSize { get; set; }

        /// <summary>Whether federated entities are included ("Off" leaves them out); none when empty.</summary>
        public string FederatedState { get; set; }

        /// <summary>Asks for the fields of a field list.</summary>
        public void SetFields(FieldList fields)
        {
            Fields = new List<string>(fields.Fields);
        }

        /// <summary>Writes the request path and its query string.</summary>
        public virtual void BuildQuery(ref StringBuilder sb)
        {
            sb.Append(EntitiesPath).Append('?');
            QueryHelper.BuildElemList(ref sb, "Guids", Guids);
            QueryHelper.BuildElemList(ref sb, "EntityTypes", EntityTypes);
            QueryHelper.BuildElemList(ref sb, "Fields", Fields);
            QueryHelper.BuildElem(ref sb, "Name", Name);
            QueryHelper.BuildNullableElem(ref sb, "Page", Page);
            QueryHelper.BuildNullableElem(ref sb, "PageSize", PageSize);
            if (!string.IsNullOrEmpty(FederatedState))
                QueryHelper.BuildElem(ref sb, "FederatedState", FederatedState);
        }

        /// <summary>The request asking for the given fields.</summary>
        public string BuildQueryString(FieldList fields)
        {
            var previous = Fields;
            Fields = new List<string>(fields.Fields);
            string query = ToString();
            Fields = previous;
            return query;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            BuildQuery(ref sb);
            return sb.ToString();
        }
    }
}
