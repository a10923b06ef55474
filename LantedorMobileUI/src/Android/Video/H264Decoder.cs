/*
 * Android H.264 decoder that feeds encoded frames to a MediaCodec running in asynchronous mode
 * through a nested MediaCodec.Callback. The base decoder calls CreateNativeDecoder, then
 * DecodeIFrame and DecodePFrame, which only enqueue frames; the codec pulls them when it raises
 * OnInputBufferAvailable. H264Renderer owns the MediaCodec and receives the callback through
 * SetRendererCallback. NativeDecoderReady turns true only once the callback exists and the
 * renderer has accepted one. Release, also triggered by an unrecoverable codec error, detaches the
 * callback from the renderer and flags end of stream.
 */
using Android.Media;
using Lantedor.Mobile.UI.Android.Video.Renderers;
using Lantedor.Mobile.UI.Core.Video.H264;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Lantedor.Mobile.UI.Android.Video
{
    /// <inheritdoc />
    internal class H264Decoder : H264VideoDataDecoderBase<H264Renderer>
    {
        #region Fields

        /// <summary>
        /// When non-null at callback creation, these bytes become the first queued frame, flagged
        /// as codec config, and the field is cleared so they are sent only once.
        /// </summary>
        private byte[] _codecInfo;
        private MediaCodecCallback _mediaCodecCallback;

        #endregion

        #region H264VideoDataDecoder Members

        /// <summary>
        /// Both parts are needed: a callback alone is not enough until the renderer has installed
        /// it on its MediaCodec, which H264Renderer records in MediaCodecCallbackSet.
        /// </summary>
        protected override bool NativeDecoderReady => _mediaCodecCallback != null && NativeRenderer?.MediaCodecCallbackSet == true;

        protected override bool NeedsSPSAndPPSParametersEveryKeyFrame => false;

        protected override bool RemoveFirstBytesFromCodecConfig => false;

        /// <inheritdoc />
        protected override void CreateNativeDecoder()
        {
            // The callback is created once and reused. Later calls only hand it to the renderer
            // again, and since the renderer already has a callback set, it resets its codec and
            // reinstalls the same one.
            if (_mediaCodecCallback == null)
            {
                _mediaCodecCallback = new MediaCodecCallback();
                _mediaCodecCallback.Error += OnMediaCodecCallbackError;

                if (_codecInfo != null)
                {
                    _mediaCodecCallback.QueueFrame(new H264Frame { Data = _codecInfo, IsCodecInfo = true });
                    _codecInfo = null;
                }
            }

            NativeRenderer?.SetRendererCallback(_mediaCodecCallback);
        }

        /// <inheritdoc />
        protected override void DecodeIFrame(byte[] data, int frameDataStart)
        {
            // The whole data array is queued and frameDataStart is not applied. Frames that arrive
            // while no callback exists, before creation or after Release, are dropped.
            _mediaCodecCallback?.QueueFrame(new H264Frame { Data = data, IsKeyFrame = true });
        }

        /// <inheritdoc />
        protected override void DecodePFrame(byte[] data)
        {
            _mediaCodecCallback?.QueueFrame(new H264Frame { Data = data });
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Release();
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override bool ProcessSPSAndPPSParameters(byte[] sps, byte[] pps)
        {
            // Reports success without storing the parameter sets; nothing here passes them to
            // MediaCodec separately.
            return true;
        }

        /// <inheritdoc />
        protected override void Release()
        {
            base.Release();

            // Clearing the renderer's callback first makes H264Renderer reset its codec, so that
            // codec stops raising buffer events on this callback before the error handler is
            // removed.
            NativeRenderer?.SetRendererCallback(null);

            if (_mediaCodecCallback != null)
            {
                _mediaCodecCallback.Error -= OnMediaCodecCallbackError;
            }

            // SignalEndOfStream only sets a flag. It reaches the codec only if another input
            // buffer is offered while a frame is queued; that frame then carries EndOfStream.
            _mediaCodecCallback?.SignalEndOfStream();
            _mediaCodecCallback = null;
        }

        #endregion

        #region Methods

        private void OnMediaCodecCallbackError(object sender, EventArgs e)
        {
            // Error is raised only for non-recoverable codec exceptions, so such an error tears
            // down the decoding path. A later CreateNativeDecoder then builds a fresh callback
            // because the field is null.
            Release();
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// One queued unit of encoded data with flags that OnInputBufferAvailable turns into
        /// MediaCodec buffer flags; Dispose only drops the array reference.
        /// </summary>
        private class H264Frame : IDisposable
        {
            #region Properties

            public byte[] Data { get; set; }

            public bool IsKeyFrame { get; set; }

            public bool IsCodecInfo { get; set; }

            #endregion

            #region IDisposable Members

            /// <inheritdoc />
            public void Dispose()
            {
                Data = null;
            }

            #endregion
        }

        private class MediaCodecCallback : MediaCodec.Callback
        {
            #region Fields

            /// <summary>
            /// Guards _h264Frames, which QueueFrame fills from the decoding side and codec
            /// callbacks drain. A count of one makes it a mutual-exclusion lock that also supports
            /// the async wait in OnInputBufferAvailable.
            /// </summary>
            private SemaphoreSlim _frameLock = new SemaphoreSlim(1);
            private bool _disposed = false;
            private bool _endOfStream;
            private Queue<H264Frame> _h264Frames = new Queue<H264Frame>();

            #endregion

            #region Events

            public event EventHandler Error;

            #endregion

            #region Methods

            public void QueueFrame(H264Frame h264Frame)
            {
                _frameLock.Wait();
                _h264Frames.Enqueue(h264Frame);
                _frameLock.Release();
            }

            public void SignalEndOfStream()
            {
                _endOfStream = true;
            }

            /// <inheritdoc/>
            public override void OnError(MediaCodec codec, MediaCodec.CodecException e)
            {
                // Only a non-recoverable CodecException raises Error, with null event args;
                // recoverable ones are left to the codec.
                var shouldNotify = !e.IsRecoverable;
                var message = e.Message;

                if (shouldNotify)
                {
                    Error?.Invoke(this, null);
                }
            }

            /// <inheritdoc/>
            public override async void OnInputBufferAvailable(MediaCodec codec, int index)
            {
                // The buffer starts as an empty allocation so that it is non-null before
                // GetInputBuffer. If GetInputBuffer throws, for instance when the codec is no
                // longer executing, this index is abandoned.
                bool isTryCatched = false;
                Java.Nio.ByteBuffer inputBuffer = Java.Nio.ByteBuffer.Allocate(0);

                try
                {
                    inputBuffer = codec?.GetInputBuffer(index);
                }
                catch
                {
                    isTryCatched = true;
                    inputBuffer?.Dispose();
                }

                if (_disposed || isTryCatched)
                    return;

                // Trying to get data queue from H264 Frames.
                await _frameLock.WaitAsync();
                // At most one frame is taken for each offered buffer; when the queue is empty,
                // dataAvailable is false and receivedFrame is null.
                var dataAvailable = _h264Frames.TryDequeue(out H264Frame receivedFrame);
                _frameLock.Release();

                try
                {
                    byte[] receivedData = null;
                    var codecFlag = MediaCodecBufferFlags.None;
                    if (dataAvailable)
                    {
                        receivedData = receivedFrame?.Data;
                        var receivedBuffer = Java.Nio.ByteBuffer.Wrap(receivedData);
                        inputBuffer.Put(receivedBuffer);
                        receivedBuffer?.Dispose();

                        // KeyFrame is assigned and the other flags are OR-ed in, so a codec-info
                        // frame that is also a key frame carries both flags.
                        if (receivedFrame.IsKeyFrame)
                            codecFlag = MediaCodecBufferFlags.KeyFrame;

                        if (receivedFrame.IsCodecInfo)
                            codecFlag |= MediaCodecBufferFlags.CodecConfig;

                        if (_endOfStream)
                            codecFlag |= MediaCodecBufferFlags.EndOfStream;
                    }

                    // If there is some data queue, send to the codec.
                    codec.QueueInputBuffer(index, 0, receivedData?.Length ?? 0, 0, codecFlag);
                }
                catch { }
                finally
                {
                    // Each dequeued frame drops its data here, whether or not queuing to the codec
                    // succeeded.
                    receivedFrame?.Dispose();
                }
            }

            /// <inheritdoc/>
            public override void OnOutputBufferAvailable(MediaCodec codec, int index, MediaCodec.BufferInfo info)
            {
                if (_disposed) return;

                // Send back the output buffer, mark as rendered to the video renderer.
                try
                {
                    // Passing true renders the decoded frame onto the surface H264Renderer
                    // configured, rather than handing pixels to managed code.
                    codec?.ReleaseOutputBuffer(index, true);

                    // If this is the end of stream, mark it as disposed.
                    if (info?.Flags.HasFlag(MediaCodecBufferFlags.EndOfStream) == true)
                    {
                        // After end of stream the callback disposes itself, so later output
                        // buffers are ignored and input requests return before touching the queue.
                        Dispose(true);
                    }
                }
                catch
                {
                    Console.Write("Catch");
                }
            }

            /// <inheritdoc/>
            public override void OnOutputFormatChanged(MediaCodec codec, MediaFormat format)
            {
            }

            #endregion

            #region IDisposable Members

            /// <inheritdoc />
            protected override void Dispose(bool isDisposing)
            {
                _disposed = true;

                if (isDisposing)
                {
                    // Ensure no other thread is trying to access the lock.
                    if (_frameLock?.CurrentCount == 0)
                    {
                        _frameLock?.Release();
                    }

                    // Dispose frame lock aswell as the frames queues.
                    _frameLock?.Dispose();
                    _frameLock = null;

                    if (_h264Frames != null)
                    {
                        foreach (var frame in _h264Frames)
                        {
                            // Each remaining frame drops its data before the queue is cleared and
                            // the reference is set to null.
                            frame.Dispose();
                        }

                        _h264Frames?.Clear();
                    }
                    _h264Frames = null;
                }

                base.Dispose(isDisposing);
            }

            #endregion
        }

        #endregion
    }
}
