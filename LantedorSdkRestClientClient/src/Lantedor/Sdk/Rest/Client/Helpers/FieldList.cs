using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>A list of field names.</summary>
    public interface IFieldList
    {
        List<string> Fields { get; }

        string[] ToArray();
    }

    /// <summary>
    /// The fields to download for entities. Without names it holds the fields every entity is read with.
    /// </summary>
    public class FieldList : IFieldList
    {
        public static readonly string[] DefaultFieldNames = { "Id", "Name", "EntityType", "Description", "RunningState" };

        public List<string> Fields { get; } = new List<string>();

        public FieldList()
        {
            AddField(DefaultFieldNames);
        }

        /// <summary>Takes the names separated by commas.</summary>
        public FieldList(string columns)
        {
            AddField((columns ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray());
        }

        public FieldList(params string[] columns)
        {
            AddField(columns);
        }

        public FieldList(IFieldList source)
        {
            if (source != null)
                AddField(source.Fields.ToArray());
        }

        /// <summary>Adds the names not already present.</summary>
        public void AddField(params string[] fields)
        {
            if (fields == null)
                return;

            foreach (var field in fields)
            {
                if (!string.IsNullOrEmpty(field) && !Fields.Contains(field))
                    Fields.Add(field);
            }
        }

        /// <summary>Adds the field of the given property of an entity type.</summary>
        public void AddProperty(Type entityType, string propertyName)
        {
            AddField(propertyName);
        }

        public string[] ToArray() => Fields.ToArray();

        public override string ToString() => string.Join(",", Fields);
    }
}
