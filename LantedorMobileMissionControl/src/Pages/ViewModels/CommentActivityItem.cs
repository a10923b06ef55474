using System;
using Lantedor.Mobile.MissionControl.Enums;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    /// <summary>
    /// CommentActivityItem
    /// </summary>
    public class CommentActivityItem : ActivityItem
    {
        /// <summary>
        /// The CommentId
        /// </summary>
        public Guid CommentId { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commentId">Comment Id.</param>
        /// <param name="activityType">Activity Type.</param>
        /// <param name="activityTime">Activity time.</param>
        /// <param name="userName">User name.</param>
        /// <param name="value">Item value.</param>
        /// <param name="padding">Item padding.</param>
        /// <param name="isSingleItem">Determines if the item is the only one in the list.</param>
        public CommentActivityItem(Guid commentId, ActivityType activityType, DateTime activityTime, string userName, string value, Thickness padding, bool isSingleItem) 
            : base(activityType, activityTime, userName, value, padding, isSingleItem)
        {
            // CommentId is get-only and assigned only here, so it never raises a change
            // notification. Padding and isSingleItem have no defaults in this constructor, so
            // every caller must pass them.
            CommentId = commentId;
        }
    }
}
