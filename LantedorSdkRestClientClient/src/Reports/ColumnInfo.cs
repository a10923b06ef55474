/*
 * Immutable description of one result column: its zero-based position, its name and its type text,
 * as produced by ReportResult.GetColumn.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class ColumnInfo : IColumnInfo
    {
        public int Index { get; private set; }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public ColumnInfo(int index, string name, string type)
        {
            Index = index;
            Name = name;
            Type = type;
        }
    }
}
