/*
 * Describes a tile grid by name, with row and column counts and lists of row and column spans.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Generic interface for the TilePattern entity
    /// </summary>
    public interface ITilePattern : IFieldObject
    {
        int Columns { get; set; }

        IList<int> ColumnSpans { get; set; }

        string Name { get; set; }

        int Rows { get; set; }

        IList<int> RowSpans { get; set; }
    }
}
