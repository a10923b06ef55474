/*
 * Drives a platform H.264 decoder from incoming packets and leaves the native work to subclass
 * hooks. Decode drops everything until a packet with SPS/PPS positions arrives, extracts those
 * parameter sets for the subclass and creates the native decoder on demand. It then sends such
 * configuration packets to DecodeIFrame and all others to DecodePFrame. _codecConfigInfoGiven is
 * the shared gate: Release clears it and an accepted ProcessSPSAndPPSParameters sets it. The
 * rendering surface is created once on the main thread and announced through
 * RenderingSurfaceReady.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
    using System;
    using System.IO;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    internal abstract class H264VideoDataDecoderBase<RendererT> : IVideoDecoder, IDisposable where RendererT : class, INativeVideoRenderer, new()
    {
        #region Protected & Private members

        private bool _codecConfigInfoGiven = false;
        /// <summary>
        /// Set when renderer creation is queued and never cleared, so at most one creation is ever
        /// scheduled.
        /// </summary>
        private bool _buildingSurface = false;
        private Size _resolution = Size.Zero;

        protected bool IsDisposed { get; private set; }
        protected RendererT NativeRenderer { get; private set; }

        protected abstract bool NativeDecoderReady { get; }
        protected abstract bool RemoveFirstBytesFromCodecConfig { get; }
        protected abstract bool NeedsSPSAndPPSParametersEveryKeyFrame { get; }
        protected abstract bool ProcessSPSAndPPSParameters(byte[] sps, byte[] pps);
        protected abstract void DecodeIFrame(byte[] data, int frameDataStart);
        protected abstract void DecodePFrame(byte[] data);
        protected abstract void CreateNativeDecoder();

        protected virtual void Release()
        {
            _codecConfigInfoGiven = false;
        }

        #endregion

        #region Public members

        public event EventHandler<INativeVideoRenderer> RenderingSurfaceReady;
        public event EventHandler<Size> ResolutionChanged;

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region IVideoDecoder implementation

        public void Decode(IVideoData videoData)
        {
            if (videoData is H264VideoData h264VideoData)
            {
                if (NativeRenderer == null)
                {
                    if (!_buildingSurface)
                    {
                        _buildingSurface = true;
                        // Renderer construction is marshalled to the main thread; until it runs,
                        // NativeRenderer stays null and decoding still proceeds.
                        MainThread.BeginInvokeOnMainThread(() => CreateNativeRenderer());
                    }
                }

                bool codecConfigHasBeenSent = h264VideoData.SPSPosition != null;
                if (!codecConfigHasBeenSent && !_codecConfigInfoGiven)
                {
                    // Waiting for codec config data before anything else
                    return;
                }

                if (codecConfigHasBeenSent)
                {
                    ComputeResolution(h264VideoData);
                }

                // Pass SPS & PPS to native player if not already done
                if (codecConfigHasBeenSent && (NeedsSPSAndPPSParametersEveryKeyFrame || !_codecConfigInfoGiven))
                {
                    // Release runs before new parameters are handed over. In the base class this
                    // clears _codecConfigInfoGiven, and subclasses can reset native state there.
                    Release();

                    using (var mStream = new MemoryStream(videoData.RawData))
                    {
                        var reader = new BinaryReader(mStream);

                        // When the subclass keeps the leading bytes, the read starts 4 bytes
                        // earlier and is 4 bytes longer, taking in the 4 bytes before the NAL
                        // unit. For example, Offset 4 and Size 10 reads bytes 0-13 instead of
                        // 4-13. PPSPosition must be set whenever SPSPosition is.
                        int spsOffset = RemoveFirstBytesFromCodecConfig ? h264VideoData.SPSPosition.Offset : h264VideoData.SPSPosition.Offset - 4;
                        reader.BaseStream.Seek(spsOffset, SeekOrigin.Begin);
                        var sps = reader.ReadBytes(h264VideoData.SPSPosition.Size + (RemoveFirstBytesFromCodecConfig ? 0 : 4));

                        int ppsOffset = RemoveFirstBytesFromCodecConfig ? h264VideoData.PPSPosition.Offset : h264VideoData.PPSPosition.Offset - 4;
                        reader.BaseStream.Seek(ppsOffset, SeekOrigin.Begin);
                        var pps = reader.ReadBytes(h264VideoData.PPSPosition.Size + (RemoveFirstBytesFromCodecConfig ? 0 : 4));

                        // A rejected configuration drops this packet. Because the flag stays
                        // false, every following packet without SPS is also dropped until a later
                        // configuration is accepted.
                        _codecConfigInfoGiven = ProcessSPSAndPPSParameters(sps, pps);
                        if (!_codecConfigInfoGiven)
                        {
                            return;
                        }
                    }
                }

                // Init native decoder if not already done
                if (!NativeDecoderReady && !IsDisposed)
                {
                    CreateNativeDecoder();
                }

                // Pass video data
                if (codecConfigHasBeenSent)
                {
                    // Configuration packets get the offset of the last start code in the leading
                    // chain, so the native decoder can skip the parameter-set NAL units.
                    DecodeIFrame(h264VideoData.RawData, FindPositionOfLastNalu(h264VideoData.RawData));
                }
                else
                {
                    DecodePFrame(h264VideoData.RawData);
                }
            }
        }

        #endregion

        #region Private members

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;

            if (disposing)
            {
                Release();
                NativeRenderer = null;
            }
        }

        /// <summary>
        /// FrameData start position must skip all NALU at the beginning.
        /// </summary>
        private int FindPositionOfLastNalu(byte[] data)
        {
            // Only 4-byte 00 00 00 01 start codes count. The first search covers bytes 1-39, and
            // after each code is found the next must begin within the following 39 bytes. For
            // example, codes at 0, 20 and 30 with none in 31-69 give 30. With no code in bytes
            // 1-39 the result is 0, and reaching the last 3 bytes returns the latest position
            // found.
            int delimiterPosition = 0;
            int nbChecks = 0;
            int maxNbChecks = 40;

            while (nbChecks < maxNbChecks)
            {
                for (int i = delimiterPosition + 1; i < delimiterPosition + maxNbChecks; i++)
                {
                    if (i + 3 >= data.Length)
                        return delimiterPosition;

                    if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 0 && data[i + 3] == 1)
                    {
                        delimiterPosition = i;
                        nbChecks = 0;

                        break;
                    }

                    nbChecks++;
                }
            }

            return delimiterPosition;
        }

        private void ComputeResolution(H264VideoData h264VideoData)
        {
            ByteArrayBuffer byteBuffer = new ByteArrayBuffer(h264VideoData.RawData);

            Sps spsHeader = new Sps();
            // Skips the byte at Offset, which is the one-byte NAL unit header in H.264, and parses
            // the remaining Size-1 bytes of the SPS.
            bool spsParsedCorrectly = spsHeader.Validate(byteBuffer, h264VideoData.SPSPosition.Size - 1, h264VideoData.SPSPosition.Offset + 1);

            if (spsParsedCorrectly)
            {
                // _resolution starts at Size.Zero, so the first valid SPS always raises
                // ResolutionChanged; later ones raise it only on change, on the thread calling
                // Decode.
                if (!_resolution.Equals(spsHeader.Resolution))
                {
                    _resolution = spsHeader.Resolution;
                    ResolutionChanged?.Invoke(this, _resolution);
                }
            }
        }

        private void CreateNativeRenderer()
        {
            // Runs on the main thread. A decoder disposed before this point never gets a renderer,
            // because _buildingSurface is not reset.
            if (IsDisposed)
                return;

            NativeRenderer = new RendererT();
            RenderingSurfaceReady?.Invoke(this, NativeRenderer);
        }

        #endregion
    }
}
