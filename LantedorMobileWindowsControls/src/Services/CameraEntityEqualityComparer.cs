/*
 * Treats two camera entities as equal when their Id values match and treats two nulls as equal, so
 * Distinct in the camera extractor keeps one camera per Id.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Collections.Generic;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    internal class CameraEntityEqualityComparer : IEqualityComparer<ICameraEntity>
    {
        public bool Equals(ICameraEntity x, ICameraEntity y)
        {
            if (x == null && y == null)
                return true;
            else if (x == null || y == null)
                return false;
            else
                return x.Id == y.Id;
        }

        public int GetHashCode(ICameraEntity obj)
        {
            return obj.GetHashCode() ^ obj.GetHashCode();
        }
    }
}
