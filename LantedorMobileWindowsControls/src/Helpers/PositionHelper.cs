/*
 * Map position and view offset helpers; the offset is the sum of X and Y over the view and its
 * VisualElement ancestors.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    public static class PositionHelper
    {
        public static bool IsEmpty(Position pos)
        {
            // Exactly 0,0 counts as empty, so a real position at that point is treated the same.
            return pos.Longitude == 0 && pos.Latitude == 0;
        }

        public static Point GetScreenCoordinates(VisualElement view)
        {
            double xCoord = view.X;
            double yCoord = view.Y;

            // Stops at the first parent not derived from VisualElement. A view at X 10 in a layout
            // at X 20, whose parent is not a VisualElement, gives X 30.
            if (view.Parent != null && view.Parent.GetType().IsSubclassOf(typeof(VisualElement)))
            {
                Element parent = view.Parent;
                while(parent != null)
                {
                    xCoord += ((VisualElement)parent).X;
                    yCoord += ((VisualElement)parent).Y;

                    if (parent.Parent != null && parent.Parent.GetType().IsSubclassOf(typeof(VisualElement)))
                        parent = parent.Parent;
                    else
                        parent = null;
                }
            }

            return new Point(xCoord, yCoord);
        }
    }
}
