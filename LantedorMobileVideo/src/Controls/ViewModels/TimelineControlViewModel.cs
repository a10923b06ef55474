/*
 * Drives a horizontal timeline control drawn with SkiaSharp: a window of Model.TimeSpan width is
 * kept centred on the current time, stored in Start and End, and painted as a band with coloured
 * event rectangles, scale ticks, a live region and a fixed centre thumb. Pans shift the current
 * time, pinches change the span and taps jump to the tapped point. Each of these paths ends in
 * SetCurrentTime or SetSpan, which queue UpdateUI on the main thread to recompute the window in
 * ValidateRange and raise NeedsRedraw. Model changes arrive through OnModelPropertyChanged, and a
 * debouncer raises TimeSelected after a pan or tap ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Timers;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Video.Data.TimelineEvents;
using Lantedor.Mobile.UI.Core.Effects;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Lantedor.Mobile.Video.Controls.ViewModels
{
    /// <summary>
    /// Time and TimeSpan read and write the model directly, while Start, End and the two *TimeText
    /// properties are held here and recomputed from them by ValidateRange.
    /// </summary>
    public sealed class TimelineControlViewModel : ViewModelBase<Interfaces.Models.ITimelineModel>, Interfaces.ViewModels.ITimelineViewModel
    {
        #region Public Definitions

        public static readonly SKColor BackgroundColor = SKColors.Black;
        public static readonly SKColor DefaultEventColor = SKColors.AliceBlue;
        public static readonly SKColor ThumbColor = SKColors.LightGray;
        public static readonly SKColor LiveColor = new SKColor(155, 81, 224);
        public static readonly SKColor TickColor = SKColors.DarkGray;

        public static readonly TimeSpan MaximumSpan = TimeSpan.FromHours(3);     // Max time span
        public static readonly TimeSpan MinimumSpan = TimeSpan.FromSeconds(30);  // Min time span to zoom

        public ActionCommand<SKPaintSurfaceEventArgs> CanvasPaintedCommand { get; private set; }
        private DateTime _endTimeText = DateTime.MinValue;

        public DateTime Time
        {
            get => Model.CurrentTime;
            set => Model.CurrentTime = value;
        }

        /// <summary>
        /// Plain auto-property with no change notification; it stays DateTime.MinValue until
        /// ValidateRange first runs, and the Get* helpers return null while it does.
        /// </summary>
        public DateTime End { get; set; }
        public TimeSpan TimeSpan => Model.TimeSpan;
        public ActionCommand<PanUpdatedEventArgs> PanUpdatedCommand { get; private set; }
        public ActionCommand<PinchGestureUpdatedEventArgs> PinchUpdatedCommand { get; private set; }
        private DateTime _startTimeText = DateTime.MinValue;

        public DateTime Start { get; set; }
        public ActionCommand<TouchArgs> TappedCommand { get; private set; }

        /// <summary>
        /// MilliSec is the time between adjacent ticks, and MajorTick is how many intervals lie
        /// between taller ticks: 5000 ms with 6 gives a tall tick every 30 s.
        /// </summary>
        public struct TickInterval
        {
            public int MajorTick { get; }
            public int MilliSec { get; }

            public TickInterval(int milliSec, int majorTick)
            {
                MilliSec = milliSec;
                MajorTick = majorTick;
            }
        }

        /// <summary>
        /// Sorted by MilliSec because UpdateTickSpacing scans adjacent pairs; the first entry only
        /// serves as a lower bound and is never selected as the interval.
        /// </summary>
        public static List<TickInterval> TickIntervals { get; } = new List<TickInterval>()
        {
                new TickInterval(-1, 0),
                new TickInterval(1, 5),
                new TickInterval(2, 5),
                new TickInterval(10, 5),
                new TickInterval(50, 5),
                new TickInterval(100, 5),
                new TickInterval(200, 5),
                new TickInterval(1000, 5),
                new TickInterval(2000, 5),
                new TickInterval(5000, 6),
                new TickInterval(10000, 6),
                new TickInterval(30000, 4),
                new TickInterval(60000, 5),
                new TickInterval(120000, 5),
                new TickInterval(300000, 6),
                new TickInterval(600000, 6),
                new TickInterval(1800000, 4),
                new TickInterval(3600000, 5),
                new TickInterval(7200000, 6),
                new TickInterval(14400000, 6),
                new TickInterval(28800000, 6),
                new TickInterval(86400000, 7),
                new TickInterval(172800000, 14),
        };

        #endregion

        /// <summary>
        /// Raised by Redraw so a listener can repaint the canvas.
        /// </summary>
        public event EventHandler NeedsRedraw;

        public event EventHandler<DateTime> TimeSelected;

        /// <summary>
        /// Carries IsManipulating at each pan or pinch start and end, so it stays true while the
        /// other gesture is still active.
        /// </summary>
        public event EventHandler<bool> IsUserInteracting;

        #region Private Members

        /// <summary>
        /// Minimum pixel gap between ticks used by UpdateTickSpacing; it is also passed to the
        /// debouncer.
        /// </summary>
        private const int TickSpacing = 10;

        /// <summary>
        /// Pixel width of the last painted surface, used to convert pan distances to time; while it
        /// is still zero, GetTimeSpanFromX returns null and pans do nothing.
        /// </summary>
        private double _canvasWidth;
        private bool _isPanning;
        private bool _isPinching;

        /// <summary>
        /// Pan TotalX in device pixels from the previous update, so each update moves time only by
        /// the new distance.
        /// </summary>
        private double _previousPanX;

        private Debouncer _selectedTimeDebouncer;
        private TickInterval _tickInterval;
        private bool _isPopupOpen;
        private IList<string> _popupContents;
        /// <summary>
        /// Set from outside through Width and used for taps, whereas pans use _canvasWidth.
        /// </summary>
        private double _width;

        private bool IsManipulating => _isPanning || _isPinching;

        #endregion

        public TimelineControlViewModel()
        {
            TappedCommand = new ActionCommand<TouchArgs>(ExecuteTappedCommand, "", false);
            PanUpdatedCommand = new ActionCommand<PanUpdatedEventArgs>(ExecutePanningCommand);
            PinchUpdatedCommand = new ActionCommand<PinchGestureUpdatedEventArgs>(ExecutePinchingCommand);
            CanvasPaintedCommand = new ActionCommand<SKPaintSurfaceEventArgs>(ExecuteCanvasPaintedCommand, "", executeOnEveryCall: false);

            // Raises TimeSelected with the current Time once a pan completes or a tap lands.
            _selectedTimeDebouncer = new Debouncer(false, () => { TimeSelected?.Invoke(this, Time); }, TickSpacing, 25);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            // Has an effect only when the model's span is outside 30 s to 3 h; otherwise the
            // clamped value equals TimeSpan and SetSpan returns early.
            SetSpan(Model.TimeSpan);
        }

        #region Public methods

        /// <summary>
        /// Returns a zoom step of at least a tenth of the span: with 10 min (normal 60 s), scale
        /// 1.2 and scale 0.8 both give 72 s, and the pinch handler chooses whether to add or
        /// subtract it.
        /// </summary>
        public TimeSpan? GetTimeSpanFromScale(double scale)
        {
            if (Start == DateTime.MinValue || End == DateTime.MinValue || scale <= 0)
            {
                return null;
            }

            var normalTimeSpan = TimeSpan.TotalMilliseconds / 10;
            var scaledRelative = (scale > 1 ? scale : 2 - scale) * normalTimeSpan;
            return TimeSpan.FromMilliseconds(scaledRelative);
        }

        /// <summary>
        /// Linear pixels-to-duration conversion: with a 10 min span on 1000 px, x = 50 gives 30 s;
        /// a zero or negative x returns null.
        /// </summary>
        public TimeSpan? GetTimeSpanFromX(double x, double width)
        {
            if (Start == DateTime.MinValue || End == DateTime.MinValue || x <= 0 || width <= 0)
            {
                return null;
            }

            return TimeSpan.FromMilliseconds(TimeSpan.TotalMilliseconds / width * x);
        }

        /// <summary>
        /// Offset from Start, truncated to whole milliseconds: 10 min span, width 1000, x = 250
        /// gives Start + 2.5 min.
        /// </summary>
        public DateTime? GetTimeFromX(double x, double width)
        {
            if (Start == DateTime.MinValue || End == DateTime.MinValue)
            {
                return null;
            }

            return Start + new TimeSpan(0, 0, 0, 0, (int)(x * TimeSpan.TotalMilliseconds / width));
        }

        /// <summary>
        /// Uses End - Start rather than TimeSpan; the result can be negative or exceed width for
        /// times outside the window.
        /// </summary>
        public double? GetXFromTime(DateTime dt, double width)
        {
            if (End <= Start)
            {
                return null;
            }

            var diffDt = dt - Start;
            var diff = End - Start;

            return diffDt.TotalMilliseconds * width / diff.TotalMilliseconds;
        }

        public void SetTimelineEventsSource(Interfaces.ITimelineEventsSource timelineEventsSource)
        {
            Model.SetEventsSource(timelineEventsSource);
        }

        #endregion

        #region Protected methods

        protected override void OnModelPropertyChanged(string propertyName)
        {
            base.OnModelPropertyChanged(propertyName);

            // While a gesture is active, UpdateUI already redraws, so a redraw here is only needed
            // at rest.
            if (propertyName == nameof(Models.TimelineModel.TimelineEvents))
            {
                if (!IsManipulating)
                    Redraw();
            }

            if (propertyName == nameof(Model.TimelineEventsDetailsNearCurrentTime))
            {
                var list = Model.TimelineEventsDetailsNearCurrentTime?.ToList();
                // PopupContents is replaced only when the list is non-empty, so closing the popup
                // keeps the previous contents.
                IsPopupOpen = list?.Count > 0;
                if (IsPopupOpen)
                {
                    PopupContents = list;
                }
            }

            if (propertyName == nameof(Models.TimelineModel.CurrentTime))
            {
                // During a pan the gesture handler already calls SetCurrentTime, so this skips a
                // second window update.
                if (!IsManipulating)
                {
                    SetCurrentTime(Model.CurrentTime);
                }
                RaisePropertyChanged(nameof(Time));
            }

            if (propertyName == nameof(Model.TimeSpan))
            {
                RaisePropertyChanged(nameof(TimeSpan));
            }
        }

        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                // Cancelled before disposal so no pending TimeSelected fires; UpdateUI separately
                // checks IsDestroyed for queued work.
                _selectedTimeDebouncer?.Cancel();
                _selectedTimeDebouncer?.Dispose();
                _selectedTimeDebouncer = null;
            }

            base.Destroy(destroying);
        }

        #endregion

        #region Private methods

        private static bool DoubleEquals(double x, double y)
        {
            return Math.Abs(x - y) < 0.0001;
        }

        /// <summary>
        /// X positions from GetXFromTime are used directly as canvas coordinates, which matches the
        /// timeline starting at x = 0 in ExecuteCanvasPaintedCommand.
        /// </summary>
        private void DrawTimelineEvents(SKCanvas canvas, float timelineLeft, float timelineTop, float timelineRight, float timelineBottom)
        {
            var timelineWidth = timelineRight - timelineLeft;
            var events = Model.TimelineEvents?.ToList();

            if (events == null)
                return;

            foreach (var timelineEvent in events)
            {
                var startPixelX = GetXFromTime(timelineEvent.StartTime, timelineWidth);
                var endPixelX = GetXFromTime(timelineEvent.EndTime, timelineWidth);
                if (startPixelX == null || endPixelX == null)
                {
                    continue;
                }

                // Events that end left of the window are skipped; events starting left of it or
                // running past its right edge are still drawn and clipped by the canvas.
                if (endPixelX < 0)
                {
                    continue;
                }

                var backgroundColor = timelineEvent.Color;
                var paint = new SKPaint
                {
                    Color = backgroundColor.ToSKColor()
                };

                var rect = new SKRect((float)startPixelX.Value, timelineTop, (float)endPixelX.Value, timelineBottom);
                canvas.DrawRect(rect, paint);
            }
        }

        /// <summary>
        /// Picks a tick interval for the current zoom, aligns the first tick to a whole unit before
        /// Start, then steps right one interval at a time, drawing short ticks and taller major
        /// ticks up from the band's bottom.
        /// </summary>
        private void DrawTicks(SKCanvas canvas, float timelineLeft, float timelineTop, float timelineRight, float timelineBottom)
        {
            var height = timelineBottom - timelineTop;
            var width = timelineRight - timelineLeft;

            var tickPaint = new SKPaint() { Color = TickColor };
            
            tickPaint.TextSize = 20f;

            var total = End - Start;
            UpdateTickSpacing(total, width);

            var fromDate = Start;
            var toDate = End;

            if (fromDate == DateTime.MinValue || toDate == DateTime.MinValue)
                return;

            // Each flag marks an interval too small to need the next larger unit when aligning;
            // intervals of at least 200 ms, 10 s, 10 min and 4 h in turn add seconds, minutes,
            // hours and the day of the month to startAt.
            bool rlmsc = _tickInterval.MilliSec < 200;
            bool rlsc = _tickInterval.MilliSec < 10000;
            bool rlmnc = _tickInterval.MilliSec < 600000;
            bool rlhc = _tickInterval.MilliSec < 14400000;

            // Example with a 10 s interval and Start 12:03:17.250: startAt = 250 + 17000 + 180000
            // = 197250, so i = 0 falls at 12:00:00, i = 20 is 12:03:20 (the first visible tick),
            // and i = 24 is the 12:04:00 major tick.
            var startAt = fromDate.Millisecond;
            if (!rlmsc)
                startAt += fromDate.Second * 1000;

            if (!rlsc)
                startAt += fromDate.Minute * 60000;

            if (!rlmnc)
                startAt += fromDate.Hour * 3600000;

            if (!rlhc)
                startAt += fromDate.Day * 86400000;

            // Covers the whole window counted from the aligned origin: (600000 + 197250) / 10000 =
            // 79.7, so the last tick is 12:13:10, just before End 12:13:17.25.
            var maxCount = (total.TotalMilliseconds + startAt) / _tickInterval.MilliSec;

            for (var i = 0; i <= maxCount; ++i)
            {
                var tickDate = fromDate + new TimeSpan(0, 0, 0, 0, (i * _tickInterval.MilliSec) - startAt);
                var tickPixel = GetXFromTime(tickDate, width);

                if (tickPixel == null)
                    continue;

                var heightFactor = height * 0.2;     // height factor is a percentage of the available height

                if (_tickInterval.MajorTick != 0 && (i % _tickInterval.MajorTick == 0))
                    heightFactor = height * 0.5;

                // The tick at i = 0 is never drawn, and ticks left of Start are dropped.
                if (i > 0 && tickPixel >= 0)
                {
                    canvas.DrawLine((float)tickPixel.Value, (float)(timelineBottom - heightFactor), (float)tickPixel.Value, timelineBottom, tickPaint);
                }
            }
        }

        /// <summary>
        /// Draws in back-to-front order: black band, events, ticks, then the live overlay covering
        /// everything after now, and finally the centre thumb on top.
        /// </summary>
        private void ExecuteCanvasPaintedCommand(SKPaintSurfaceEventArgs e)
        {
            if (e == null)
                return;

            var info = e.Info;
            var surface = e.Surface;
            var canvas = surface?.Canvas;

            if (canvas == null)
                return;

            canvas.Clear(SKColors.Transparent);

            var width = (float)info.Width;
            var height = (float)info.Height;

            // Stored for the pan handler, which scales finger movement by display density to match
            // this pixel width.
            _canvasWidth = width;

            var timelineLeft = 0f;
            var timelineRight = width;

            // The band fills the middle third of the height, leaving room above and below for the
            // taller thumb.
            var timelineTop = height * 0.333f;
            var timelineBottom = height * 0.666f;

            var timelineWidth = timelineRight - timelineLeft;

            var rect = new SKRect(timelineLeft, timelineTop, timelineRight, timelineBottom);
            canvas.DrawRect(rect, new SKPaint() { Color = BackgroundColor });

            DrawTimelineEvents(canvas, timelineLeft, timelineTop, timelineRight, timelineBottom);
            DrawTicks(canvas, timelineLeft, timelineTop, timelineRight, timelineBottom);

            // Uses UtcNow, so Start and End are compared as UTC; the part of the window still in
            // the future is painted in LiveColor.
            if (End > DateTime.UtcNow)
            {
                var diff = (float)GetXFromTime(DateTime.UtcNow, timelineWidth);
                var paint = new SKPaint() { Color = LiveColor };
                canvas.DrawRect(new SKRect(diff, timelineTop, timelineRight, timelineBottom), paint);
            }

            // Drawn at half width because ValidateRange centres the window on Time, so the thumb
            // always marks the current time.
            var thumbPaint = new SKPaint() { Style = SKPaintStyle.Stroke, StrokeWidth = width * 0.01f, Color = ThumbColor, StrokeCap = SKStrokeCap.Round };
            canvas.DrawLine(width * 0.5f, height * 0.1f, width * 0.5f, height * 0.9f, thumbPaint);
        }

        /// <summary>
        /// Dragging right moves time earlier, so the content follows the finger: with a 10 min span
        /// on 1000 px, a 50 px drag right moves Time back 30 s.
        /// </summary>
        private void ExecutePanningCommand(PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
            {
                _isPanning = false;
                IsUserInteracting?.Invoke(this, IsManipulating);
                _selectedTimeDebouncer.Trigger();
            }
            else if (e.StatusType == GestureStatus.Started)
            {
                // TotalX is cumulative from the gesture start, so the stored previous value
                // restarts at zero.
                _previousPanX = 0;
                _isPanning = true;
                IsUserInteracting?.Invoke(this, IsManipulating);
            }
            else
            {
                var currentX = e.TotalX * DeviceDisplay.MainDisplayInfo.Density;
                var deltaX = currentX - _previousPanX;

                _previousPanX = currentX;

                var delta = GetTimeSpanFromX(Math.Abs(deltaX), _canvasWidth);

                if (delta.HasValue)
                {
                    if (deltaX > 0)
                    {
                        SetCurrentTime(Time - delta.Value);
                    }
                    else
                    {
                        SetCurrentTime(Time + delta.Value);
                    }
                }
            }
        }

        private void ExecutePinchingCommand(PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Completed || e.Status == GestureStatus.Canceled)
            {
                _isPinching = false;
                IsUserInteracting?.Invoke(this, IsManipulating);
                // Runs after _isPinching is cleared so that SetSpan can write the visible width
                // End - Start back to the model.
                SetSpan(End - Start);
            }

            // A scale of 1 means no zoom change, so Running updates with that scale are ignored.
            if (e.Status != GestureStatus.Started && DoubleEquals(e.Scale, 1))
                return;

            if (e.Status == GestureStatus.Started)
            {
                _isPinching = true;
                IsUserInteracting?.Invoke(this, IsManipulating);
            }

            // While _isPinching is set, SetSpan leaves Model.TimeSpan unchanged and only schedules
            // UpdateUI.
            if (e.Status == GestureStatus.Running)
            {
                var diff = GetTimeSpanFromScale(e.Scale);

                if (diff.HasValue)
                {
                    if (e.Scale < 1)
                    {
                        SetSpan(TimeSpan + diff.Value);
                    }
                    else
                    {
                        SetSpan(TimeSpan - diff.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Taps map x against Width, so tapping the centre returns the current Time, and the window
        /// then recentres on the tapped time.
        /// </summary>
        private void ExecuteTappedCommand(TouchArgs args)
        {
            var time = GetTimeFromX(args.Position.X, Width);

            if (time == null)
                return;

            SetCurrentTime(time.Value);
            _selectedTimeDebouncer.Trigger();
        }

        private void Redraw()
        {
            NeedsRedraw?.Invoke(this, EventArgs.Empty);
        }
        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        private void SetCurrentTime(DateTime currentTime)
        {
            Time = currentTime;
            UpdateUI();
        }

        /// <summary>
        /// Clamps to MinimumSpan..MaximumSpan and returns early if the span is unchanged, so no
        /// UpdateUI is queued.
        /// </summary>
        private void SetSpan(TimeSpan span)
        {
            if (span < MinimumSpan)
            {
                span = MinimumSpan;
            }
            else if (span > MaximumSpan)
            {
                span = MaximumSpan;
            }

            if (TimeSpan == span)
                return;

            if (!_isPinching)
            {
                Model.TimeSpan = span;
            }

            UpdateUI();
        }

        /// <summary>
        /// Marshalled to the main thread because gesture and model callbacks may arrive elsewhere;
        /// the IsDestroyed check drops work queued before teardown.
        /// </summary>
        private void UpdateUI()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!IsDestroyed)
                {
                    ValidateRange();
                    Redraw();
                }
            });
        }

        /// <summary>
        /// Computes the milliseconds covered by TickSpacing pixels and takes the first interval at
        /// least that large: 10 min over 1000 px gives about 6012 ms, which falls between 5000 and
        /// 10000 and selects 10000. Values past the last bracket use the largest entry.
        /// </summary>
        private void UpdateTickSpacing(TimeSpan total, float currentWidth)
        {
            var millisecPerPixel = TickSpacing * total.TotalMilliseconds / (currentWidth - 2);

            var i = 0;

            while (true)
            {
                if (i < TickIntervals.Count - 1)
                {
                    if (millisecPerPixel >= TickIntervals[i].MilliSec && millisecPerPixel < TickIntervals[i + 1].MilliSec)
                    {
                        _tickInterval = TickIntervals[i + 1];
                        return;
                    }
                }
                else
                {
                    _tickInterval = TickIntervals[i];
                    return;
                }

                i++;
            }
        }

        private void ValidateRange()
        {
            // With no current time, Start and End stay unset, so the Get* helpers keep returning
            // null.
            if (Time == DateTime.MinValue)
                return;

            // Puts Time at the window centre, matching the thumb; the equality check skips
            // rewriting unchanged bounds.
            var halfSpan = TimeSpan.FromSeconds(TimeSpan.TotalSeconds / 2);
            var from = Time - halfSpan;
            var to = Time + halfSpan;

            if (Start == from && End == to)
                return;

            Start = from;
            End = to;

            // Only these local-time copies raise change notifications; Start and End themselves do
            // not.
            StartTimeText = Start.ToLocalTime();
            EndTimeText = End.ToLocalTime();
        }
        public DateTime EndTimeText
        {
            get => _endTimeText;
            set => SetProperty(ref _endTimeText, value);
        }
        public bool IsPopupOpen
        {
            get => _isPopupOpen;
            private set => SetProperty(ref _isPopupOpen, value);
        }
        public IList<string> PopupContents
        {
            get => _popupContents;
            private set => SetProperty(ref _popupContents, value);
        }
        public DateTime StartTimeText
        {
            get => _startTimeText;
            set => SetProperty(ref _startTimeText, value);
        }
        #endregion
    }
}
