/*
 * Extension helpers for correlated datums: one tells whether a datum may be clustered, and one
 * derives a stable GUID from the datum's key.
 */
using System;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.Models;
using System.Security.Cryptography;
using System.Text;

namespace Lantedor.Mobile.Correlation.Common
{
    public static class Extensions
    {
        public static bool GetIsClusterable(
            this CorrelatedDatum datum,
            ICorrelationService correlationService)
        {
            var result = true;
            var datumDescriptor =
                correlationService.GetDescriptor(new DatumTypeKey(datum));
            // When the correlation service has no descriptor for this datum type, the datum is
            // treated as clusterable.
            if (datumDescriptor != null)
            {
                result = datumDescriptor.IsClusterable;
            }

            return result;
        }

        public static Guid GetUniqueId(this CorrelatedDatum datum)
        {
            var datumKey = new DatumKey(datum);
            var toBeHashed = Encoding.UTF8.GetBytes(datumKey.ToString());
            // MD5 always yields 16 bytes, which is exactly the length the Guid byte-array
            // constructor needs. Equal key strings therefore always map to the same GUID.
            var hash = s_md5.ComputeHash(toBeHashed);
            return new Guid(hash);
        }

        private static readonly MD5 s_md5 = MD5.Create();
    }
}
