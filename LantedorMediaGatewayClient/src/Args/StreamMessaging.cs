/*
 * Event-argument classes that pair a stream's Guid with one payload received for it: a teardown
 * reason, a JPEG frame, an H.264 segment or raw frame, or one of the hub payload wrappers from
 * SignalREvent such as player state, connection status, timeline content, play speed, export
 * progress or error details. Each class only stores what its constructor is given and never
 * copies, validates or null-checks it, so byte arrays and payload objects are shared with whoever
 * raised the event. Most properties have private setters, but ReceiveSegmentH264Args gives its
 * segment metadata public setters, so a handler can change those fields after construction.
 */
using System;

namespace Lantedor.Media.Gateway.Client.Args
{
    /// <summary>
    /// Reason is stored exactly as passed and may be null; nothing here checks it.
    /// </summary>
    public class TeardownArgs : EventArgs
    {
        public Guid StreamId { get; private set; }
        public string Reason { get; private set; }

        public TeardownArgs(Guid id, string reason)
        {
            StreamId = id;
            Reason = reason;
        }
    }

    public class ReceiveJpegArgs : EventArgs
    {
        public Guid StreamId { get; private set; }
        /// <summary>
        /// The array is kept by reference, so a handler that changes its bytes changes them for
        /// every other handler of the same event.
        /// </summary>
        public byte[] Data { get; private set; }
        public DateTime Timestamp { get; private set; }
        public int Generation { get; private set; }
        public ReceiveJpegArgs(Guid streamId, byte[] data, DateTime timestamp, int generation)
        {
            StreamId = streamId;
            Data = data;
            Timestamp = timestamp;
            Generation = generation;
        }
    }

    public class ReceiveSegmentH264Args : EventArgs
    {
        public Guid StreamId { get; private set; }
        public byte[] Buffer { get; private set; }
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
        /// Copies each of SegmentInfo's ten fields one by one instead of keeping the SegmentInfo,
        /// so later changes to info do not reach this object. A field added to SegmentInfo must
        /// also be copied here, or it stays at its default. A null info throws
        /// NullReferenceException on the first read.
        /// </summary>
        public ReceiveSegmentH264Args(Guid streamId, byte[] buffer, Common.SignalREvent.SegmentInfo info)
        {
            StreamId = streamId;
            Buffer = buffer;

            BaseDecodeTime = info.BaseDecodeTime;
            FrameTime = info.FrameTime;
            Generation = info.Generation;
            Id = info.Id;
            IsFrameHidden = info.IsFrameHidden;
            IsInit = info.IsInit;
            IsKeyFrame = info.IsKeyFrame;
            MediaTime = info.MediaTime;
            SequenceId = info.SequenceId;
            TotalSeconds = info.TotalSeconds;
        }
    }

    /// <summary>
    /// Carries the frame bytes and their metadata together; neither is checked, so a null FrameInfo
    /// reaches handlers as null.
    /// </summary>
    public class ReceiveRawH264Args : EventArgs
    {
        public byte[] Data { get; private set; }
        public Guid StreamId { get; private set; }
        public Common.SignalREvent.RawH264FrameInfo FrameInfo { get; private set; }

        public ReceiveRawH264Args(Guid streamId, byte[] data, Common.SignalREvent.RawH264FrameInfo frameInfo)
        {
            StreamId = streamId;
            Data = data;
            FrameInfo = frameInfo;
        }
    }

    public class ReceivePlayerStateArgs : EventArgs
    {
        public Guid StreamId { get; private set; }

        public Common.SignalREvent.PlayerState State { get; private set; }

        public ReceivePlayerStateArgs(Guid id, Common.SignalREvent.PlayerState state)
        {
            StreamId = id;
            State = state;
        }
    }

    public class ReceiveStreamingConnectionStatusArgs : EventArgs
    {
        public Guid StreamId { get; private set; }

        public Common.SignalREvent.StreamingStatus Status { get; private set; }

        public ReceiveStreamingConnectionStatusArgs(Guid id, Common.SignalREvent.StreamingStatus status)
        {
            StreamId = id;
            Status = status;
        }
    }

    public class ReceiveTimelineContentArgs : EventArgs
    {
        public Guid StreamId { get; private set; }

        public Common.SignalREvent.TimelineContentUpdate Content { get; private set; }

        public ReceiveTimelineContentArgs(Guid id, Common.SignalREvent.TimelineContentUpdate content)
        {
            StreamId = id;
            Content = content;
        }
    }

    public class ReceivePlaySpeedChangeArgs : EventArgs
    {
        public Guid StreamId { get; private set; }

        public Common.SignalREvent.PlaySpeedChange PlaySpeedChange { get; private set; }

        public ReceivePlaySpeedChangeArgs(Guid id, Common.SignalREvent.PlaySpeedChange playSpeedChange)
        {
            StreamId = id;
            PlaySpeedChange = playSpeedChange;
        }
    }

    public class ReceiveExportProgressArgs : EventArgs
    {
        public Guid StreamId { get; private set; }

        public Common.SignalREvent.ExportProgress ExportProgress { get; private set; }

        public ReceiveExportProgressArgs(Guid id, Common.SignalREvent.ExportProgress exportProgress)
        {
            StreamId = id;
            ExportProgress = exportProgress;
        }
    }

    public class ReceiveErrorDetailsArgs : EventArgs
    {
        public Guid StreamId { get; private set; }

        public Common.SignalREvent.ErrorDetails ErrorDetails { get; private set; }

        public ReceiveErrorDetailsArgs(Guid id, Common.SignalREvent.ErrorDetails errorDetails)
        {
            StreamId = id;
            ErrorDetails = errorDetails;
        }
    }
}
