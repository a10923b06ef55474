/*
 * Treats camera items as equal when their Entity Ids match, for use in hashed collections and LINQ
 * set operations.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Windows.Controls.Data;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    public class CameraItemEqualityComparer : IEqualityComparer<CameraItem>
    {
        #region Interface IEqualityComparer<CameraItem>

        public bool Equals(CameraItem x, CameraItem y)
        {
            if (x == null && y == null)
                return true;
            else if (x == null || y == null)
                return false;
            else
                return x.Entity.Id == y.Entity.Id;
        }
        /// <summary>
        /// Hashes the same Id that Equals compares, so equal items share a hash.
        /// </summary>
        public int GetHashCode(CameraItem obj)
        {
            return obj.Entity.Id.GetHashCode();
        }
        #endregion
    }
}
