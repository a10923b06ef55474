namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    using System;

    using Lantedor.Mobile.MissionControl.Enums;

    using Xamarin.Forms;

    /// <summary>
    /// Represents a Recipient alteration activity item inside an item list of <see cref="IncidentDetailActivityTabsPageViewModel"/>.
    /// </summary>
    public class RecipientAlteredActivityItem : ActivityItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecipientAlteredActivityItem"/> class.
        /// </summary>
        /// <param name="activityType">The activity type.</param>
        /// <param name="activityTime">The activity UTC time value.</param>
        /// <param name="userName">The action user name.</param>
        /// <param name="value">The activity text content value.</param>
        /// <param name="recipientAlterationType">The recipient alteration type.</param>
        /// <param name="padding">The <see cref="ContentView"/> padding.</param>
        /// <param name="isSingleItem">indicates if the activity has only the given item in it or others too.</param>
        public RecipientAlteredActivityItem(
            ActivityType activityType,
            DateTime activityTime,
            string userName,
            string value,
            AlterationType recipientAlterationType,
            Thickness padding,
            bool isSingleItem)
            : base(activityType, activityTime, userName, value, padding, isSingleItem)
        {
            // All other activity fields go to ActivityItem; this class adds only the alteration
            // kind, which the item shows as added or removed recipients.
            AlterationType = recipientAlterationType;
        }

        /// <summary>
        /// Gets the Recipient alteration type.
        /// </summary>
        public AlterationType AlterationType { get; }
    }
}
