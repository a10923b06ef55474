using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Extensions
{
    /// <summary>
    /// Represents helper extension method for points.
    /// </summary>
    public static class PointExtension
    {
        /// <summary>
        /// Computes the distance between this point and the other point provided in parameter.
        /// </summary>
        /// <param name="firstPoint">First point</param>
        /// <param name="secondPoint">Second point</param>
        /// <returns>Distance between the first and the second point</returns>
        public static double ShortestDistanceToOtherPoint(this Point firstPoint, Point secondPoint)
        {
            // Euclidean distance in the points' own units; for example (0,0) to (3,4) gives 5.
            return Math.Sqrt(Math.Pow(firstPoint.X - secondPoint.X, 2) + Math.Pow(firstPoint.Y - secondPoint.Y, 2));
        }
    }
}
