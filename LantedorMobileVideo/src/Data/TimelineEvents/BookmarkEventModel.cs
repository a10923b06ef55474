/*
 * A timeline entry for a bookmark, with a fixed RGB color and a display priority of 3. It takes
 * the bookmark's details and widens the time range by five seconds on each side.
 */
using Lantedor.Media.Gateway.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Data.TimelineEvents
{
    public class BookmarkEventModel : TimelineEventModelBase
    {
        public override Color Color => Color.FromRgb(244, 216, 77);

        public override int DisplayPriority => 3;

        public BookmarkEventModel(IBookmarkEvent bookmarkEvent) : base(bookmarkEvent)
        {
            // Widens the range set by the base class by 5 s at each end. For example, a bookmark
            // from 12:00:00 to 12:00:00 covers 11:59:55 to 12:00:05.
            StartTime -= System.TimeSpan.FromSeconds(5);
            EndTime += System.TimeSpan.FromSeconds(5);
            Details = bookmarkEvent.Details;
        }

        /// <summary>
        /// Only another BookmarkEventModel can be equal. The rest of the comparison is left to the
        /// base class.
        /// </summary>
        public override bool Equals(ITimelineEventModel otherModel)
        {
            if (!(otherModel is BookmarkEventModel))
            {
                return false;
            }
            return base.Equals(otherModel);
        }
    }
}
