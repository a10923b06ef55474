/*
 * A table cell for picking a date and time keeps one combined SelectedDate in step with two split
 * values: DateHolder for the day and TimeHolder for the time of day. Setting SelectedDate splits
 * it into the two holders. Changing either holder rebuilds SelectedDate from both. Time changes
 * are first clamped into the MinimumDate–MaximumDate range. The _innerUpdate flag stops each
 * direction from feeding back into the other. Tapping the cell opens the date picker, and closing
 * it moves focus to the time picker.
 */
using System;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Extended
{
    public partial class ExtendedDateTimeCell : ExtendedViewCell
    {
        /// <summary>
        /// The bounds default to the full DateTime range, so no time is clamped until they are
        /// narrowed.
        /// </summary>
        public static BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(ExtendedDateTimeCell), DateTime.MaxValue);
        public static BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(ExtendedDateTimeCell), DateTime.MinValue);
        /// <summary>
        /// The three defaults agree: DateTime.MinValue is at midnight, so splitting it gives
        /// DateTime.MinValue and TimeSpan.Zero, and combining those gives it back.
        /// </summary>
        public static BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(ExtendedDateTimeCell), DateTime.MinValue, propertyChanged: OnPropertySelectedDateChanged);
        public static BindableProperty DateHolderProperty = BindableProperty.Create(nameof(DateHolder), typeof(DateTime), typeof(ExtendedDateTimeCell), DateTime.MinValue, propertyChanged: OnPropertyDateHolderChanged);
        public static BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtendedDateTimeCell), new Thickness(0));
        public static BindableProperty RightFontSizeProperty = BindableProperty.Create(nameof(RightFontSize), typeof(double), typeof(ExtendedDateTimeCell), 14.0);
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ExtendedDateTimeCell));
        public static BindableProperty TimeHolderProperty = BindableProperty.Create(nameof(TimeHolder), typeof(TimeSpan), typeof(ExtendedDateTimeCell), TimeSpan.Zero, propertyChanged: OnPropertyTimeHolderChanged);

        /// <summary>
        /// Set while Update or OnSelectedDateChanged writes the other side's properties, so the
        /// property-changed callbacks those writes fire return early instead of writing back.
        /// </summary>
        private bool _innerUpdate;

        /// <summary>
        /// Updates the maximum date to pick on the date picker.
        /// </summary>
        /// <value>The maximum date.</value>
        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        /// <summary>
        /// Updates the minimum date to pick on the date picker.
        /// </summary>
        /// <value>The minimum date.</value>
        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        /// <summary>
        /// Updates or gets the value of the selected date.
        /// </summary>
        /// <value>The date and time.</value>
        public DateTime SelectedDate
        {
            get { return (DateTime)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public DateTime DateHolder
        {
            get { return (DateTime)GetValue(DateHolderProperty); }
            set { SetValue(DateHolderProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public double RightFontSize
        {
            get { return (double)GetValue(RightFontSizeProperty); }
            set { SetValue(RightFontSizeProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TimeSpan TimeHolder
        {
            get { return (TimeSpan)GetValue(TimeHolderProperty); }
            set { SetValue(TimeHolderProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ExtendedDateTimeCell"/>
        /// </summary>
        public ExtendedDateTimeCell()
        {
            InitializeComponent();

            // Tapping the cell runs ExecuteTapCommand, which starts the date-then-time picking
            // sequence.
            Command = new ActionCommand(ExecuteTapCommand, "", false, true);
        }

        /// <summary>
        /// Closes both pickers.
        /// </summary>
        public void Unfocus()
        {
            _datePicker.Unfocus();
            _timePicker.Unfocus();
        }

        private void ExecuteTapCommand()
        {
            // The focus call is posted to the main thread's queue, so it runs after the tap
            // handling has returned.
            Device.BeginInvokeOnMainThread(() =>
            {
                _datePicker.Focus();
            });

            // The Unfocused handler is removed before it is added, so one date-picker close
            // queues a single time-picker focus call.
            _datePicker.Unfocused -= OnDatePickerUnfocused;
            _datePicker.Unfocused += OnDatePickerUnfocused;
        }

        private void OnDatePickerUnfocused(object sender, FocusEventArgs args)
        {
            // Focus is posted to the main thread so the time picker opens after the date picker
            // has finished closing.
            Device.BeginInvokeOnMainThread(() => { _timePicker.Focus(); });
        }

        private void Update()
        {
            if (_innerUpdate)
                return;

            _innerUpdate = true;

            // Takes the year, month and day from DateHolder and the hours, minutes and seconds
            // from TimeHolder, so milliseconds are dropped. For example, a day from DateHolder
            // plus TimeHolder 14:05:30.250 gives that day at 14:05:30.
            SelectedDate = new DateTime(DateHolder.Year, DateHolder.Month, DateHolder.Day, TimeHolder.Hours, TimeHolder.Minutes, TimeHolder.Seconds);

            _innerUpdate = false;
        }

        private static void OnPropertyDateHolderChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((bindable as ExtendedDateTimeCell))?.OnDateHolderChanged();
        }

        private static void OnPropertyTimeHolderChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((bindable as ExtendedDateTimeCell))?.OnTimeHolderChanged();
        }

        private static void OnPropertySelectedDateChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((bindable as ExtendedDateTimeCell))?.OnSelectedDateChanged();
        }

        private void OnSelectedDateChanged()
        {
            if (_innerUpdate)
                return;

            _innerUpdate = true;

            // DateHolder keeps only the calendar day, at midnight, and TimeHolder keeps hours,
            // minutes and seconds. Because _innerUpdate is set, the holders' own change callbacks
            // do not rebuild SelectedDate from these partial values.
            DateHolder = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day);
            TimeHolder = new TimeSpan(SelectedDate.Hour, SelectedDate.Minute, SelectedDate.Second);

            _innerUpdate = false;
        }

        private void OnDateHolderChanged()
        {
            Update();
        }

        private void OnTimeHolderChanged()
        {
            // The candidate value is built the same way as in Update, so the range check tests the
            // value that would be stored.
            DateTime selectedDate = new DateTime(DateHolder.Year, DateHolder.Month, DateHolder.Day,
                                                    TimeHolder.Hours, TimeHolder.Minutes, TimeHolder.Seconds);

            if (selectedDate < MinimumDate)
            {
                // Only the time of day is replaced, and setting TimeHolder runs this method again
                // to check the new value. For example, with MinimumDate at 09:30:00 on the same
                // day and a chosen time of 08:00, TimeHolder becomes 09:30:00. The second pass
                // finds it in range and calls Update.
                TimeHolder = new TimeSpan(MinimumDate.Hour, MinimumDate.Minute, MinimumDate.Second);
            }
            else if (selectedDate > MaximumDate)
            {
                TimeHolder = new TimeSpan(MaximumDate.Hour, MaximumDate.Minute, MaximumDate.Second);
            }
            else
            {
                // Update does nothing while _innerUpdate is set, so a time written by
                // OnSelectedDateChanged is only range-checked here.
                Update();
            }
        }


    }
}
