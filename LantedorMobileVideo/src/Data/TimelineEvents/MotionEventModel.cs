/*
 * A timeline entry for motion, with a display priority of 2. Its green color gets its opacity from
 * the motion Value. It can be built from a gateway motion event or from a start time, a duration
 * and a value given directly.
 */
using System;
using Lantedor.Media.Gateway.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Data.TimelineEvents
{
    public class MotionEventModel : TimelineEventModelBase
    {
        #region Properties

        /// <summary>
        /// The alpha factor is Value / 100: Value 100 gives full opacity and 0 gives none.
        /// Larger values give higher factors.
        /// </summary>
        public override Color Color => Color.FromRgb(0, 255, 0).MultiplyAlpha(Value / 100.0);

        public override int DisplayPriority => 2;

        /// <summary>
        /// Set once, by either constructor.
        /// </summary>
        public int Value { get; }

        #endregion Properties

        #region Constructors

        public MotionEventModel(IMotionEvent motionEvent) : base(motionEvent)
        {
            Value = motionEvent.Value;
        }

        /// <summary>
        /// Builds a motion entry directly from a start time, a duration and a value, without a
        /// gateway event.
        /// </summary>
        public MotionEventModel(DateTime startTime, TimeSpan duration, int value) : base(startTime, duration)
        {
            Value = value;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Requires a MotionEventModel with the same Value before the base comparison runs. For
        /// example, values 40 and 60 are not equal even if their times match.
        /// </summary>
        public override bool Equals(ITimelineEventModel otherModel)
        {
            if (otherModel is MotionEventModel motionModel)
            {
                if (!Value.Equals(motionModel.Value))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return base.Equals(otherModel);
        }

        #endregion Methods
    }
}
