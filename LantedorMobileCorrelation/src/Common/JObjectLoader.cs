/*
 * Adapts one JSON object row to the index-based loader contract. The constructor snapshots the
 * row's properties into a list once, and each getter then converts the value at a position in that
 * list to the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Plugins.Correlation.Contracts;
using Newtonsoft.Json.Linq;

namespace Lantedor.Mobile.Correlation.Common
{
    internal sealed class JObjectLoader : IDatatableModelLoader
    {
        private readonly JObject _row;
        private readonly List<JProperty> _values;

        public JObjectLoader(JObject row)
        {
            _row = row;
            // Every getter indexes into this list, so idx is a position in it, and an index
            // outside 0..Count-1 throws.
            _values = _row.Values<JProperty>().ToList();
        }

        public DateTime GetDateTime(int idx)
        {
            return _values[idx].Value.Value<DateTime>();
        }

        public Guid GetGuid(int idx)
        {
            var idString = _values[idx].Value.Value<string>();

            var guid = new Guid();
            // A null or unparsable string leaves guid at Guid.Empty rather than throwing.
            Guid.TryParse(idString, out guid);

            return guid;
        }

        public string GetString(int idx)
        {
            return _values[idx].Value.Value<string>();
        }

        public double GetDouble(int idx)
        {
            return _values[idx].Value.Value<double>();
        }

        public int GetInt(int idx)
        {
            return _values[idx].Value.Value<int>();
        }

        public uint GetUint(int idx)
        {
            return _values[idx].Value.Value<uint>();
        }

        public bool GetBool(int idx)
        {
            return _values[idx].Value.Value<bool>();
        }

        public long GetLong(int idx)
        {
            return _values[idx].Value.Value<long>();
        }

        public bool IsNull(int idx)
        {
            // An empty string counts as null here, not only a missing or JSON-null value.
            var stringValue = _values[idx].Value.Value<string>();
            return string.IsNullOrEmpty(stringValue);
        }

        public int GetFieldCount()
        {
            return _values.Count;
        }
    }
}
