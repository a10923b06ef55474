/*
 * Defines the payload shapes exchanged with the hub for a stream: segment metadata, player and
 * connection state, buffering progress, errors, play speed, timeline content, export progress and
 * raw H.264 frame info. The state wrappers hold the enum as an int in State and derive the string
 * Value from it, so Value always matches State and has no setter of its own. TimelineContentUpdate
 * is the one converter: it turns a client-side TimelineEventsUpdate of typed ITimelineEvent
 * objects into flat TimelineEvent records tagged with a TimelineEventKind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    // Payload types exchanged with the hub; the wrappers carry a Value and a parameterless
    // constructor so they can be built by deserialization.
    namespace SignalREvent
    {
        public class SegmentInfo
        {
            public bool IsInit { get; set; }
            public double TotalSeconds { get; set; }
            public DateTime FrameTime { get; set; }
            public int SequenceId { get; set; }
            public ulong BaseDecodeTime { get; set; }
            public ulong MediaTime { get; set; }
            public bool IsFrameHidden { get; set; }
            public bool IsKeyFrame { get; set; }
            public uint Id { get; set; }
            public int Generation { get; set; }

            /// <summary>
            /// Builds one "Name: value" line per field, each ending in a newline, including the
            /// last; the label SequenceID differs in case from the property name.
            /// </summary>
            public override string ToString()
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append($"IsInit: {IsInit}\n");
                stringBuilder.Append($"TotalSeconds: {TotalSeconds}\n");
                stringBuilder.Append($"FrameTime: {FrameTime}\n");
                stringBuilder.Append($"SequenceID: {SequenceId}\n");
                stringBuilder.Append($"BaseDecodeTime: {BaseDecodeTime}\n");
                stringBuilder.Append($"MediaTime: {MediaTime}\n");
                stringBuilder.Append($"IsFrameHidden: {IsFrameHidden}\n");
                stringBuilder.Append($"IsKeyFrame: {IsKeyFrame}\n");
                stringBuilder.Append($"Id: {Id}\n");
                stringBuilder.Append($"Generation: {Generation}\n");

                return stringBuilder.ToString();
            }
        }

        public class PlayerState
        {
            /// <summary>
            /// Casts State back to Client.Common.PlayerState before naming it. An int with no
            /// matching member, e.g. 99, yields "99" and does not throw, while -1 yields "Invalid".
            /// </summary>
            public string Value => ((Client.Common.PlayerState) State).ToString();
            public int State { get; set; }

            public PlayerState()
            {
            }

            public PlayerState(Client.Common.PlayerState state)
            {
                State = (int) state;
            }
        }

        public class StreamingStatus
        {
            /// <summary>
            /// Works the same way as PlayerState.Value: a State with no matching
            /// StreamingConnectionStatus member prints as its number.
            /// </summary>
            public string Value => ((StreamingConnectionStatus)State).ToString();
            public int State { get; set; }

            public StreamingStatus()
            {
            }

            public StreamingStatus(StreamingConnectionStatus state)
            {
                State = (int)state;
            }
        }

        public class BufferingProgress
        {
            public int Value { get; set; }

            public BufferingProgress()
            {
            }

            /// <summary>
            /// Stores the percentage as given with no range check, so values outside 0 to 100 pass
            /// through unchanged.
            /// </summary>
            public BufferingProgress(int progressPrecentage)
            {
                Value = progressPrecentage;
            }
        }

        public class ErrorDetails
        {
            /// <summary>
            /// Neither constructor sets Value, so it stays null unless it is assigned afterwards.
            /// </summary>
            public string Value { get; set; }
            public int ErrorCode { get; set; }

            public ErrorDetails()
            {
            }

            public ErrorDetails(int code)
            {
                ErrorCode = code;
            }
        }

        public class PlaySpeedChange
        {
            public double Value { get; set; }

            public PlaySpeedChange()
            {
            }

            public PlaySpeedChange(double playSpeed)
            {
                Value = playSpeed;
            }
        }

        public class TimelineContentUpdate
        {
            public SerializableDateTimeSpan Coverage { get; set; }
            public List<TimelineEvent> Events { get; set; }

            public TimelineContentUpdate()
            {
            }

            /// <summary>
            /// Copies the update's range bounds into a new SerializableDateTimeSpan and converts
            /// the events in order. A null update, Range or Events throws NullReferenceException,
            /// and a single event of an unsupported type makes the whole constructor throw
            /// ArgumentException.
            /// </summary>
            public TimelineContentUpdate(TimelineEventsUpdate update)
            {
                Coverage = new SerializableDateTimeSpan
                {
                    Start = update.Range.StartTime,
                    End = update.Range.EndTime,
                };

                Events = update.Events.Select(CreateTimelineEvent).ToList();
            }

            /// <summary>
            /// Matches on the concrete classes SequenceEvent, BookmarkEvent and MotionEvent, so any
            /// other ITimelineEvent implementation throws. Sequences and motions get a Duration in
            /// seconds from their range span, e.g. a 90-second sequence gives 90.0. Bookmarks carry
            /// Details instead and leave Duration null.
            /// </summary>
            private TimelineEvent CreateTimelineEvent(ITimelineEvent timelineEvent)
            {
                switch (timelineEvent)
                {
                    case SequenceEvent sequenceEvent:
                        return new TimelineEvent(TimelineEventKind.RecordingSequence, timelineEvent.EventTime)
                        {
                            Duration = sequenceEvent.Range.SpanBetweenBoundaries.TotalSeconds,
                        };

                    case BookmarkEvent bookmarkEvent:
                        return new TimelineEvent(TimelineEventKind.Bookmark, timelineEvent.EventTime)
                        {
                            Details = bookmarkEvent.Details,
                        };

                    case MotionEvent motionEvent:
                        return new TimelineEvent(TimelineEventKind.Motion, timelineEvent.EventTime)
                        {
                            Duration = motionEvent.Range.SpanBetweenBoundaries.TotalSeconds,
                            Value = (uint)motionEvent.Value,
                        };

                    default:
                        throw new ArgumentException("timelineEvent unknown " + timelineEvent.GetType().Name, nameof(timelineEvent));
                }
            }
        }

        public class TimelineEvent
        {
            public TimelineEventKind Kind { get; set; }

            public DateTime EventTime { get; set; }
            /// <summary>
            /// Null for bookmarks; set in seconds for sequences and motion events by
            /// TimelineContentUpdate.
            /// </summary>
            public double? Duration { get; set; }

            public string Details { get; set; }

            public uint Value { get; set; }

            public TimelineEvent(TimelineEventKind kind, DateTime eventTime)
            {
                Kind = kind;
                EventTime = eventTime;
            }
        }

        public class ExportProgress
        {
            public ExportStatus Status { get; set; }
            public float Progress { get; set; }

            public override string ToString()
            {
                // Progress is scaled by 100 and rounded to a whole percent, e.g. Running with
                // Progress 0.456 prints "Running 46%".
                return $"{Status} {Progress * 100:F0}%";
            }
        }

        public class NalPosition
        {
            public int Offset { get; set; }
            public int Size { get; set; }

            /// <summary>
            /// Narrows the unsigned inputs to int; in an unchecked context a value above
            /// int.MaxValue, e.g. 2147483648, wraps to a negative number.
            /// </summary>
            public NalPosition(uint offset, uint size)
            {
                Offset = (int) offset;
                Size = (int) size;
            }
        }

        public class RawH264FrameInfo
        {
            public DateTime Timestamp { get; set; }
            public int SequenceId { get; set; }
            public NalPosition Sps { get; set; }
            public NalPosition Pps { get; set; }
        }

        /// <summary>
        /// Members take implicit values from 0 in the order listed, so inserting one shifts the
        /// number of every later member.
        /// </summary>
        public enum ExportStatus
        {
            Running,
            Success,
            NoVideoError,
            EncryptedError,
            CodecNotSupportedError,
            CameraNotFoundError,
            TooManyConnectionsError,
            InsufficientPrivilegeError,
            UnknownError,
            Cancelled,
            TooManyConcurrentRequestsError,
            RequestIsThrottled,
            LegacyExportWithEncryptionNotSupported
        }

        public enum TimelineEventKind
        {
            RecordingSequence,
            Bookmark,
            Motion,
        }
    }
}
