using System;

namespace Lantedor.Extensions
{
    public static class GuidExtensions
    {
        /// <summary>
        ///     Create a unique id from guid and objects.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="objects"></param>
        public static int GenerateUniqueInt(this Guid guid, params object[] objects)
        {
            // Plain XOR of hash codes, so the result is not guaranteed unique: two equal objects
            // cancel out, and order does not matter.
            int hash = guid.GetHashCode();

            foreach (var obj in objects)
            {
                // A null entry in objects throws here.
                hash ^= obj.GetHashCode();
            }

            return hash;
        }
    }
}
