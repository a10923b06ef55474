/*
 * An activity feed entry for an added note: it passes the shared activity fields to ActivityItem
 * and adds the note's payload and its NoteDataFormat. Both new values are set once in the
 * constructor.
 */
using Lantedor.Mobile.MissionControl.Enums;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    public class NoteAddedActivityItem : ActivityItem
    {
        public string Payload { get; }

        public NoteDataFormat PayloadDataFormat { get; }

        public NoteAddedActivityItem(ActivityType activityType,
                                     DateTime activityTime,
                                     string userName,
                                     string value,
                                     string payload,
                                     NoteDataFormat dataFormat,
                                     Thickness padding,
                                     bool isSingleItem) : base(activityType, activityTime, userName, value, padding, isSingleItem)
        {
            Payload = payload;
            PayloadDataFormat = dataFormat;
        }
    }
}
