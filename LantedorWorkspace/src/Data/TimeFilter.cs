/*
 * Holds the period a report covers and turns it into UTC bounds. Every setter goes through Set, so
 * PropertyChanged fires only when a value really changes; Copy and the copy constructor reuse
 * those setters. ComputeStartDate and ComputeEndDate read the local clock each call, build local
 * dates for the chosen range or duration, then convert them with ToUniversalTime. Equals and
 * GetHashCode cover the selection and the custom dates, but not MinimumDate or MaximumDate, so two
 * filters that differ only in those bounds compare equal.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lantedor.Workspace.Data
{
    /// <summary>
    /// The period a report covers: a named time range (IsTimeRange), or the last duration in a
    /// unit. Dates are computed in UTC.
    /// </summary>
    public sealed class TimeFilter : INotifyPropertyChanged
    {
        /// <summary>
        /// By default the filter selects today, and keeps a one-hour duration ready for when
        /// IsTimeRange is switched off.
        /// </summary>
        private TimeRange _selectedTimeRange = TimeRange.PreciseToday;
        private int _selectedDurationValue = 1;
        private DurationUnit _selectedDurationUnit = DurationUnit.Hours;
        private bool _isTimeRange = true;
        /// <summary>
        /// The custom range defaults to local midnight today through midnight tomorrow, taken when
        /// the instance is built.
        /// </summary>
        private DateTime _customStartDate = DateTime.Today;
        private DateTime _customEndDate = DateTime.Today.AddDays(1);
        /// <summary>
        /// The compute methods never read these bounds; they are only stored, copied and announced.
        /// </summary>
        private DateTime _minimumDate = DateTime.MinValue;
        private DateTime _maximumDate = DateTime.MaxValue;

        public TimeFilter()
        {
        }

        /// <summary>
        /// Copy runs before anyone can subscribe, so building a copy raises no PropertyChanged
        /// events, and a null source leaves the defaults.
        /// </summary>
        public TimeFilter(TimeFilter other)
        {
            Copy(other);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TimeRange SelectedTimeRange
        {
            get => _selectedTimeRange;
            set => Set(ref _selectedTimeRange, value);
        }

        public int SelectedDurationValue
        {
            get => _selectedDurationValue;
            set => Set(ref _selectedDurationValue, value);
        }

        public DurationUnit SelectedDurationUnit
        {
            get => _selectedDurationUnit;
            set => Set(ref _selectedDurationUnit, value);
        }

        /// <summary>
        /// True for a named time range, false for the last duration.
        /// </summary>
        public bool IsTimeRange
        {
            get => _isTimeRange;
            set => Set(ref _isTimeRange, value);
        }

        /// <summary>
        /// The local start date of a custom range.
        /// </summary>
        public DateTime CustomStartDate
        {
            get => _customStartDate;
            set => Set(ref _customStartDate, value);
        }

        /// <summary>
        /// The local end date of a custom range.
        /// </summary>
        public DateTime CustomEndDate
        {
            get => _customEndDate;
            set => Set(ref _customEndDate, value);
        }

        /// <summary>
        /// The earliest date a custom range may start.
        /// </summary>
        public DateTime MinimumDate
        {
            get => _minimumDate;
            set => Set(ref _minimumDate, value);
        }

        /// <summary>
        /// The latest date a custom range may end.
        /// </summary>
        public DateTime MaximumDate
        {
            get => _maximumDate;
            set => Set(ref _maximumDate, value);
        }

        /// <summary>
        /// Takes every value of the other filter; a null filter changes nothing.
        /// </summary>
        public void Copy(TimeFilter other)
        {
            // Each assignment below goes through its setter, so each value that differs raises its
            // own PropertyChanged, in this order.
            if (other == null)
                return;

            SelectedTimeRange = other.SelectedTimeRange;
            SelectedDurationValue = other.SelectedDurationValue;
            SelectedDurationUnit = other.SelectedDurationUnit;
            IsTimeRange = other.IsTimeRange;
            CustomStartDate = other.CustomStartDate;
            CustomEndDate = other.CustomEndDate;
            MinimumDate = other.MinimumDate;
            MaximumDate = other.MaximumDate;
        }

        /// <summary>
        /// The start of the period in UTC; null when it has none.
        /// </summary>
        public DateTime? ComputeStartDate()
        {
            // A duration counts back from this moment; for example, value 2 in Minutes gives now
            // minus 2 minutes, in UTC.
            var now = DateTime.Now;
            if (!IsTimeRange)
                return now.Subtract(Duration()).ToUniversalTime();

            switch (SelectedTimeRange)
            {
                case TimeRange.PreciseHour:
                    return now.AddHours(-1).ToUniversalTime();
                case TimeRange.PreciseToday:
                    // Today starts at local midnight, which is then converted to UTC.
                    return now.Date.ToUniversalTime();
                case TimeRange.PreciseYesterday:
                    return now.Date.AddDays(-1).ToUniversalTime();
                case TimeRange.PreciseWeek:
                    // DayOfWeek is 0 on Sunday, so the week starts on Sunday; on a Wednesday (3)
                    // this goes back 3 days to Sunday 00:00.
                    return now.Date.AddDays(-(int)now.DayOfWeek).ToUniversalTime();
                case TimeRange.PreciseMonth:
                    // A DateTime built this way has Kind Unspecified, which ToUniversalTime treats
                    // as local.
                    return new DateTime(now.Year, now.Month, 1).ToUniversalTime();
                case TimeRange.Precise14Days:
                    return now.AddDays(-14).ToUniversalTime();
                case TimeRange.Precise30Days:
                    return now.AddDays(-30).ToUniversalTime();
                case TimeRange.PreciseYear:
                    return new DateTime(now.Year, 1, 1).ToUniversalTime();
                case TimeRange.PreciseLastYear:
                    return new DateTime(now.Year - 1, 1, 1).ToUniversalTime();
                // Both ranges take their bounds from the custom dates.
                case TimeRange.Custom:
                case TimeRange.FilterSpecificTime:
                    return CustomStartDate.ToUniversalTime();
                // Unspecified and AnyTime have no lower bound.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The end of the period in UTC; null when it runs until now.
        /// </summary>
        public DateTime? ComputeEndDate()
        {
            // A duration runs until now, so it has no end.
            if (!IsTimeRange)
                return null;

            var today = DateTime.Today;
            switch (SelectedTimeRange)
            {
                // Yesterday therefore covers local 00:00 yesterday up to 00:00 today.
                case TimeRange.PreciseYesterday:
                    return today.ToUniversalTime();
                case TimeRange.PreciseLastYear:
                    // Last year ends where this year starts, on 1 January at local midnight.
                    return new DateTime(today.Year, 1, 1).ToUniversalTime();
                case TimeRange.Custom:
                case TimeRange.FilterSpecificTime:
                    return CustomEndDate.ToUniversalTime();
                // Every other range runs until now.
                default:
                    return null;
            }
        }

        public override bool Equals(object obj)
        {
            return obj is TimeFilter other
                && other.SelectedTimeRange == SelectedTimeRange
                && other.SelectedDurationValue == SelectedDurationValue
                && other.SelectedDurationUnit == SelectedDurationUnit
                && other.IsTimeRange == IsTimeRange
                && other.CustomStartDate == CustomStartDate
                && other.CustomEndDate == CustomEndDate;
        }

        /// <summary>
        /// This combines the same six values that Equals compares, so filters that are equal also
        /// hash alike.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(SelectedTimeRange, SelectedDurationValue, SelectedDurationUnit, IsTimeRange, CustomStartDate, CustomEndDate);

        private TimeSpan Duration()
        {
            // Any unit other than Minutes or Days counts as hours; for example, value 3 in Days
            // gives 72 hours.
            switch (SelectedDurationUnit)
            {
                case DurationUnit.Minutes:
                    return TimeSpan.FromMinutes(SelectedDurationValue);
                case DurationUnit.Days:
                    return TimeSpan.FromDays(SelectedDurationValue);
                default:
                    return TimeSpan.FromHours(SelectedDurationValue);
            }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // This two-argument call is object.Equals, which compares boxed enums, ints and
            // DateTimes by value.
            if (Equals(field, value))
                return;

            field = value;
            // CallerMemberName fills propertyName with the name of the calling property, such as
            // "SelectedTimeRange".
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
