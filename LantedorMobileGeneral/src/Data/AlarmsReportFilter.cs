using Lantedor.Mobile.Core.Mvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.General.Data
{
    /// <summary>
    /// Represents a filter for the alarm report.
    /// </summary>
    public class AlarmsReportFilter : Bindable, IEquatable<AlarmsReportFilter>
    {
        /// <summary>
        /// Gets or sets list of alarms to include in the report
        /// </summary>
        public IList<Guid> Alarms
        {
            get { return _alarms; }
            set { SetProperty(ref _alarms, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to show only active alarms in the report
        /// </summary>
        public bool ShowActiveOnly
        {
            get { return _showActiveOnly; }
            set { SetProperty(ref _showActiveOnly, value); }
        }

        /// <summary>
        /// Starts as an empty list rather than null, so HasAlarms and AlarmCount report zero until
        /// a list is assigned. A null assigned through the setter is still handled by those
        /// members.
        /// </summary>
        IList<Guid> _alarms = new List<Guid>();
        bool _showActiveOnly = true;

        /// <summary>
        /// Gets whether there are any alarms included in the filter. 
        /// </summary>
        public bool HasAlarms
        {
            get { return _alarms != null && _alarms.Any(); }
        }

        /// <summary>
        /// Gets the number of alarms in the filter.
        /// </summary>
        public int AlarmCount
        {
            get { return _alarms?.Count ?? 0; }
        }

        /// <summary>
        /// Clears the alarms list from the filter.
        /// </summary>
        public void ClearAlarms()
        {
            // Raises a change notification only when something was actually removed. Clearing in
            // place keeps the same list instance.
            if (_alarms != null && _alarms.Count > 0)
            {
                _alarms.Clear();
                RaisePropertyChanged(nameof(Alarms));
            }
        }

        // Copy from another instance. Required to update the report filters widget
        // when exiting page (dialog is transient)
        public void Copy(AlarmsReportFilter otherFilters)
        {
            // Takes a new list so this filter never shares its list with the other one. Clearing
            // one therefore leaves the other untouched. A null list stays null.
            Alarms = otherFilters.Alarms?.ToList();
            ShowActiveOnly = otherFilters.ShowActiveOnly;
        }

        #region IEquatable implementation

        /// <summary>
        /// Alarm order matters here, because SequenceEqual compares position by position. For
        /// example, [A,B] is not equal to [B,A]. Two null lists count as equal, but a null list and
        /// an empty list do not.
        /// </summary>
        public bool Equals(AlarmsReportFilter other)
        {
            if (other == null)
                return false;

            if (ShowActiveOnly != other.ShowActiveOnly)
                return false;

            var otherAlarms = other.Alarms;
            if (Alarms != null || otherAlarms != null)
            {
                if (Alarms == null || otherAlarms == null)
                    return false;

                if (!Alarms.SequenceEqual(otherAlarms))
                    return false;
            }

            return true;
        }

        #endregion
    }
}
