using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>Compares ids, hashing all of their bytes.</summary>
    public class FairGuidComparer : IEqualityComparer<Guid>
    {
        public static readonly FairGuidComparer Default = new FairGuidComparer();

        public bool Equals(Guid x, Guid y) => x.Equals(y);

        public int GetHashCode(Guid obj)
        {
            var bytes = obj.ToByteArray();
            int hash = 17;
            foreach (var b in bytes)
                hash = hash * 31 + b;
            return hash;
        }
    }

    /// <summary>Helpers for the strings the server returns.</summary>
    public static class StringExtensions
    {
        /// <summary>A JSON object the server returned serialized inside a JSON string, as the object's text.</summary>
        public static string TrimSerializedJObject(string value)
        {
            if (string.IsNullOrEmpty(value) || value[0] != '"')
                return value;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(value);
        }
    }
}
