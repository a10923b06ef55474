using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.Windows.Controls.Data;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    /// <summary>
    /// ActivityItem
    /// </summary>
    public class ActivityItem : Bindable
    {
        #region Fields

        private DateTime _activityTime;
        private string _userName;
        private string _value;
        private Thickness _padding;
        private bool _isSingleItem;

        #endregion

        #region Properties

        /// <summary>
        /// The ActivityType
        /// </summary>
        public ActivityType ActivityType { get; private set; }

        /// <summary>
        /// The ActivityTime
        /// </summary>
        public DateTime ActivityTime
        {
            get => _activityTime;
            private set => SetProperty(ref _activityTime, value);
        }
        /// <summary>
        /// The UserName
        /// </summary>
        public string UserName
        {
            get => _userName;
            private set => SetProperty(ref _userName, value);
        }

        /// <summary>
        /// The Value
        /// </summary>
        public string Value
        {
            get => _value;
            private set => SetProperty(ref _value, value);
        }

        /// <summary>
        /// Get the Padding
        /// </summary>
        public Thickness Padding
        {
            get => _padding;
            private set => SetProperty(ref _padding, value);
        }

        /// <summary>
        /// Determines if the item is the only one in the list.
        /// </summary>
        public bool IsSingleItem
        {
            get => _isSingleItem;
            private set => SetProperty(ref _isSingleItem, value);
        }

        #endregion

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="activityType">The Activity Type.</param>
        ///<param name="activityTime">The Activity time.</param>
        ///<param name="userName">The User Name.</param>
        ///<param name="value">The item value.</param>
        /// <param name="padding">The item padding.</param>
        /// <param name="isSingleItem">Determines if the item is the only one in the list.</param>
        public ActivityItem(ActivityType activityType, DateTime activityTime, string userName, string value, Thickness padding = default, bool isSingleItem = false)
        {
            // All setters are private, so these values are fixed once the constructor has run.
            ActivityTime = activityTime;
            UserName = userName;
            Value = value;
            // With no padding argument, the default Thickness is all zeros. With no isSingleItem
            // argument, the item is treated as one of several.
            Padding = padding;
            // ActivityType is a plain auto-property, so unlike the other members it raises no
            // change notification.
            ActivityType = activityType;
            IsSingleItem = isSingleItem;
        }

    }

    /// <summary>
    /// ActivityItemGroup
    /// </summary>
    public class ActivityItemGroup : ObservableRangeCollection<ActivityItem>
    {
        /// <summary>
        /// The header
        /// </summary>
        public DateTime Header { get; set; }

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="header">The header.</param>
        ///<param name="items">The items.</param>
        public ActivityItemGroup(DateTime header, IEnumerable<ActivityItem> items = null)
        {
            // Header is a plain property, so changing it after construction does not notify
            // bindings.
            Header = header;
            // A null items argument leaves the group empty. Otherwise all items are added in one
            // range call that reports an Add action.
            if (items != null)
                AddRange(items, NotifyCollectionChangedAction.Add);
        }
    }
}
