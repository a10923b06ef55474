using System;
using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Video.H264
{
    /// <summary>
    /// Represents an H264 sequence parameter set (SPS). This object can be used to extract resolution or profile
    /// from an SPS NALU.
    /// </summary>
    /// <seealso cref="Lantedor.Mobile.UI.Core.Video.H264.ParameterSet" />
    internal sealed class Sps : ParameterSet
    {
        /// <summary>
        /// Enum represents H264 profile used for encoding.
        /// </summary>
        public enum H264Profile : uint
        {
            /// <summary>
            /// The 4:4:4 video profile with CAVLC.
            /// </summary>
            Cavlc444 = 44,

            /// <summary>
            /// The baseline profile.
            /// </summary>
            Baseline = 66,

            /// <summary>
            /// The main profile.
            /// </summary>
            Main = 77,

            /// <summary>
            /// The scalable baseline profile.
            /// </summary>
            ScalableBaseline = 83,

            /// <summary>
            /// The scalable high profile.
            /// </summary>
            ScalableHigh = 86,

            /// <summary>
            /// The extended profile.
            /// </summary>
            Extended = 88,

            /// <summary>
            /// The high profile.
            /// </summary>
            High = 100,

            /// <summary>
            /// The high 10 profile.
            /// </summary>
            High10 = 110,

            /// <summary>
            /// The multi-view high profile.
            /// </summary>
            MultiViewHigh = 118,

            /// <summary>
            /// The high 422 profile.
            /// </summary>
            High422 = 122,

            /// <summary>
            /// The stereo-high profile.
            /// </summary>
            StereoHigh = 128,

            /// <summary>
            /// The multi-view-plus-depth high profile.
            /// </summary>
            MultiviewDepthHigh = 138,

            /// <summary>
            /// The high 4:4:4 intra-only profile.
            /// </summary>
            High444 = 144,

            /// <summary>
            /// The advanced 4:4:4 intra-only profile with CAVLC.
            /// </summary>
            Advanced444Intra = 166,

            /// <summary>
            /// The advanced 4:4:4 profile.
            /// </summary>
            Advanced444 = 188,

            /// <summary>
            /// The high 4:4:4 predictive profile with CAVLC.
            /// </summary>
            High444Predictable = 244
        }

        /// <summary>
        /// Enum represents H264 levels for a video stream.
        /// </summary>
        public enum H264Level : uint
        {
            /// <summary>
            /// The first level value of Level 1
            /// </summary>
            Level1 = 10,

            /// <summary>
            /// The second level value of Level 1
            /// </summary>
            Level11 = 11,

            /// <summary>
            /// The level 1 extension value
            /// </summary>
            Level1B = 11,

            /// <summary>
            /// Level 1.2
            /// </summary>
            Level12 = 12,

            /// <summary>
            /// Level 1.3
            /// </summary>
            Level13 = 13,

            /// <summary>
            /// Level 2
            /// </summary>
            Level2 = 20,

            /// <summary>
            /// Level 2.1
            /// </summary>
            Level21 = 21,

            /// <summary>
            /// Level 2.2
            /// </summary>
            Level22 = 22,

            /// <summary>
            /// Level 3
            /// </summary>
            Level3 = 30,

            /// <summary>
            /// Level 3.1
            /// </summary>
            Level31 = 31,

            /// <summary>
            /// Level 3.2
            /// </summary>
            Level32 = 32,

            /// <summary>
            /// Level 4
            /// </summary>
            Level4 = 40,

            /// <summary>
            /// Level 4.1
            /// </summary>
            Level41 = 41,

            /// <summary>
            /// Level 4.2
            /// </summary>
            Level42 = 42,

            /// <summary>
            /// Level 5
            /// </summary>
            Level5 = 50,

            /// <summary>
            /// Level 5.1
            /// </summary>
            Level51 = 51,

            /// <summary>
            /// Level 5.2
            /// </summary>
            Level52 = 52,

            /// <summary>
            /// Level 6
            /// </summary>
            Level60 = 60,

            /// <summary>
            /// Level 6.1
            /// </summary>
            Level61 = 61,

            /// <summary>
            /// Level 6.2
            /// </summary>
            Level62 = 62
        }

        /// <summary>
        /// Enum presents types of aspect ratio.
        /// </summary>
        public enum H264AspectRatio : uint
        {
            /// <summary>
            /// Unspecified aspect ratio.
            /// </summary>
            Unspecified = 0,
            /// <summary>
            /// Sample aspect ratios for aspect_ratio_idc 1 to 16, as width:height of one pixel; the
            /// member value is the idc.
            /// </summary>
            _1_1 = 1,
            _12_11 = 2,
            _10_11 = 3,
            _16_11 = 4,
            _40_33 = 5,
            _24_11 = 6,
            _20_11 = 7,
            _32_11 = 8,
            _80_33 = 9,
            _18_11 = 10,
            _15_11 = 11,
            _64_33 = 12,
            _160_99 = 13,
            _4_3 = 14,
            _3_2 = 15,
            _2_1 = 16,
            /// <summary>
            /// Extended SAR video format.
            /// </summary>
            Extended_SAR = 255
        }

        /// <summary>
        /// Size in bytes of the NAL unit header that precedes the SPS payload.
        /// </summary>
        public const int NalUnitHeaderSize = 1;

        // Profiles for which chroma format, bit depths and scaling matrices are present in the SPS.
        private static readonly H264Profile[] s_chromaSpecifiedProfiles =
        {
            H264Profile.High,
            H264Profile.High10,
            H264Profile.High422,
            H264Profile.High444Predictable,
            H264Profile.Cavlc444,
            H264Profile.ScalableBaseline,
            H264Profile.ScalableHigh,
            H264Profile.MultiViewHigh,
            H264Profile.StereoHigh
        };

        // Pixel aspect ratios indexed by aspect_ratio_idc. Unspecified is treated as square.
        private static readonly PixelAspectRatio[] s_aspectRatioFromIdc =
        {
            new PixelAspectRatio(1, 1),
            new PixelAspectRatio(1, 1),
            new PixelAspectRatio(12, 11),
            new PixelAspectRatio(10, 11),
            new PixelAspectRatio(16, 11),
            new PixelAspectRatio(40, 33),
            new PixelAspectRatio(24, 11),
            new PixelAspectRatio(20, 11),
            new PixelAspectRatio(32, 11),
            new PixelAspectRatio(80, 33),
            new PixelAspectRatio(18, 11),
            new PixelAspectRatio(15, 11),
            new PixelAspectRatio(64, 33),
            new PixelAspectRatio(160, 99),
            new PixelAspectRatio(4, 3),
            new PixelAspectRatio(3, 2),
            new PixelAspectRatio(2, 1)
        };

        /// <summary>
        /// Gets the bit depth for the luma samples.
        /// </summary>
        /// <returns> Bit depth for the luma samples. </returns>
        /// <seealso cref="uint"/>
        public uint BitDepthLuma { get; private set; }

        /// <summary>
        /// Gets the bit depth chroma samples.
        /// </summary>
        /// <returns> Bit depth for chroma samples. </returns>
        /// <seealso cref="uint"/>
        public uint BitDepthChroma { get; private set; }

        /// <summary>
        /// Gets the chroma sub-sampling.
        /// </summary>
        /// <returns> The chroma sub-sampling </returns>
        /// <seealso cref="uint"/>
        public uint ChromaFormat { get; private set; }

        /// <summary>
        /// Gets the boolean value that determines if color of range should be applied separately.
        /// </summary>
        /// <returns> <c>true</c> if separate colour range is applied, <c>false</c> otherwise. </returns>
        /// <seealso cref="bool"/>
        public bool SeparateColourFlag { get; private set; }

        /// <summary>
        /// Gets the sps identifier.
        /// </summary>
        /// <returns> The sps identifier </returns>
        /// <seealso cref="uint"/>
        public uint SpsId { get; private set; }

        /// <summary>
        /// Gets the number of reference frames.
        /// </summary>
        /// <returns> The number of reference frames. </returns>
        /// <seealso cref="uint"/>
        public uint NumReferenceFrames { get; private set; }

        /// <summary>
        /// Gets the size of the stream resolution.
        /// </summary>
        /// <returns> The size of the stream resolution. </returns>
        /// <seealso cref="Xamarin.Forms.Size"/>
        public Size Resolution { get; private set; }

        /// <summary>
        /// Gets the stream profile from the parsed file.
        /// </summary>
        /// <returns> H264 profile from the parsed stream. </returns>
        /// <seealso cref="H264Profile"/>
        public H264Profile Profile { get; private set; }

        /// <summary>
        /// Gets the stream level from the parsed frame..
        /// </summary>
        /// <returns> H264 level for the parsed stream. </returns>
        /// <seealso cref="H264Level"/>
        public H264Level Level { get; private set; }

        /// <summary>
        /// Gets the byte that represents that compatibility of the stream.
        /// </summary>
        /// <returns> H264 compatibility for the stream. </returns>
        /// <seealso cref="byte"/>
        public byte ProfileCompatibility { get; private set; }

        /// <summary>
        /// Gets the dimension used for cropping.
        /// </summary>
        /// <returns> The dimension used for cropping. </returns>
        /// <seealso cref="CropDimension"/>
        public CropDimension CropDimension { get; private set; }

        /// <summary>
        /// Gets the pixel aspect ratio used for video stream.
        /// </summary>
        /// <returns> The pixel aspect ratio used for video stream. </returns>
        /// <seealso cref="PixelAspectRatio"/>
        public PixelAspectRatio AspectRatio { get; private set; }

        /// <inheritdoc />
        protected override bool UpdateContent(RawByteSequencePayload rbsp)
        {
            // After general info is read from SPS, read the height and width.
            var profileId = rbsp.GetBits(8);
            // The profile byte is checked against the enum before casting, so an undefined value
            // fails the parse instead of producing an unnamed enum value.
            if (!Enum.IsDefined(typeof(H264Profile), profileId))
            {
                TraceInvalidPayload($"Invalid H264 profile: {profileId}");
                return false;
            }

            Profile = (H264Profile)profileId;
            ProfileCompatibility = (byte)rbsp.GetBits(8);

            // The two low bits of the constraint byte must be zero; any other value rejects the
            // payload.
            if ((ProfileCompatibility & 3) != 0) // Reserved zeroed bits must be present on 2 bits
            {
                TraceInvalidPayload("Reserved zeroed bits are not present.");
                return false;
            }

            var level = rbsp.GetBits(8);
            // Level 1b shares the value 11 with Level 1.1, so the cast cannot tell them apart and
            // Level reads back as whichever name the enum resolves first.
            if (!Enum.IsDefined(typeof(Sps.H264Level), level))
            {
                TraceInvalidPayload($"Invalid H264 level: {level}");
                return false;
            }

            Level = (Sps.H264Level)level;
            SpsId = rbsp.GetUnsignedExpGolombNumber();

            // Values up to 32 are accepted here, inclusive.
            if (SpsId > 32)
            {
                TraceInvalidPayload($"spsId must be between 0 and 32: {SpsId}");
                return false;
            }

            // Only these profiles carry chroma format, bit depths and scaling lists, so for others
            // those fields are not read and the bit position stays aligned with the next element.
            if (s_chromaSpecifiedProfiles.Contains((H264Profile)profileId))
            {
                if (!ValidateProfileSpecificValues(rbsp))
                {
                    return false;
                }
            }
            else
            {
                // Actual chroma specified in the flag. 1 is the default.
                ChromaFormat = 1;
            }

            // log2 max frame num
            var maxFrameNum = rbsp.GetUnsignedExpGolombNumber() + 4;

            // The coded value is stored minus 4, so an Exp-Golomb value of 12 gives 16, the
            // largest accepted.
            if (maxFrameNum > 16)
            {
                TraceInvalidPayload($"Error on max frame number value: {maxFrameNum}");
                return false;
            }

            /* pic order type */
            var picOrderType = rbsp.GetUnsignedExpGolombNumber();

            if (picOrderType > 2)
            {
                TraceInvalidPayload($"Error on pic order type: {picOrderType}");
                return false;
            }

            // Only the fields each picture order type actually carries are consumed; type 2
            // carries none.
            switch (picOrderType)
            {
                case 0: /* skip lsb (log2 max pic order cnt lsb) */
                    {
                        var log2 = rbsp.GetUnsignedExpGolombNumber() + 4;

                        // Like the frame number length, the coded value is offset by 4, and a sum
                        // above 16 is rejected.
                        if (log2 > 16)
                        {
                            TraceInvalidPayload($"Invalid pic order type for case 0(lsb): {log2}");
                            return false;
                        }
                    }

                    break;

                case 1: /* skip: delta pic order always zero, offset for no reference
                         frame, offset for top to bottom, offset for frame num gap */
                    {
                        // The offsets here are signed Exp-Golomb values but are read unsigned; the
                        // bit count is the same, and only their length matters because they are
                        // discarded.
                        rbsp.GetBool();
                        rbsp.GetUnsignedExpGolombNumber();
                        rbsp.GetUnsignedExpGolombNumber();

                        var numReferenceFrame = rbsp.GetUnsignedExpGolombNumber();

                        // The count is bounded before the loop so a corrupt value cannot drive a
                        // very long read.
                        if (numReferenceFrame > 255)
                        {
                            TraceInvalidPayload($"number of reference frame is invalid: {numReferenceFrame}");
                            return false;
                        }

                        for (uint i = 0; i < numReferenceFrame; i++)
                        {
                            rbsp.GetUnsignedExpGolombNumber();
                        }
                    }

                    break;
            }

            NumReferenceFrames = rbsp.GetUnsignedExpGolombNumber();

            if (NumReferenceFrames > 16)
            {
                TraceInvalidPayload($"Maximum number of referenced frame is invalid: {NumReferenceFrames}");
                return false;
            }

            rbsp.GetBits(1); //  gaps in frame num

            var picWidthInMbs = rbsp.GetUnsignedExpGolombNumber();
            var picHeightInMbs = rbsp.GetUnsignedExpGolombNumber();

            var frameMbsOnly = rbsp.GetBool();

            // mb_adaptive_frame_field_flag exists only when the stream may contain field pictures.
            if (!frameMbsOnly)
            {
                rbsp.GetBool();
            }

            rbsp.GetBool(); // direct 8
            CropDimension = GetCropDimension(rbsp, frameMbsOnly);

            // Dimensions are stored in 16-pixel macroblocks minus one; for example 119 gives (119
            // + 1) * 16 = 1920.
            var width = (int)((picWidthInMbs + 1) * 16);
            // Without frame_mbs_only, heights are counted in field macroblock pairs, doubling the
            // height; for example 33 gives 2 * 34 * 16 = 1088.
            var mbScaling = frameMbsOnly ? 1 : 2;
            mbScaling *= (int)picHeightInMbs + 1;

            var height = mbScaling * 16;
            Resolution = new Size(width, height);

            // Cropping is applied after the full macroblock size is known; a crop that does not
            // fit that size fails the parse.
            if (!CropDimension.TryCrop(Resolution, out var croppedSize))
            {
                TraceInvalidPayload($"Unable to apply crop information. Parsed resolution is {Resolution} and crop is {CropDimension}");
                return false;
            }

            Resolution = croppedSize;

            // Default we use square ratio
            AspectRatio = PixelAspectRatio.Square;

            // VUI is read only if its flag is set and bits remain; otherwise the square default
            // set above stands.
            if (rbsp.GetBool() && rbsp.HasMoreData()) // vui present
            {
                var hasAspectRatio = rbsp.GetBool(); // ar present
                if (hasAspectRatio)
                {
                    var aspectRatioIdc = rbsp.GetBits(8);

                    // 255 means Extended_SAR: an explicit 16-bit width and height follow instead
                    // of a table index.
                    if (aspectRatioIdc == 255UL)
                    {
                        var ar_width = rbsp.GetBits(16);
                        var ar_height = rbsp.GetBits(16);

                        // A zero in either part leaves the square default in place, so no ratio
                        // with a zero term is created.
                        if (ar_width != 0 && ar_height != 0)
                        {
                            AspectRatio = new PixelAspectRatio((int)ar_width, (int)ar_height);
                        }
                    }
                    else if (aspectRatioIdc < (uint)s_aspectRatioFromIdc.Length)
                    {
                        AspectRatio = s_aspectRatioFromIdc[(int)aspectRatioIdc];
                    }
                }

                var overscan = rbsp.GetBool();
                if (overscan)
                {
                    rbsp.GetBool();
                }

                var vui_fields = rbsp.GetBool();
                if (vui_fields)
                {
                    // These reads only advance past fields that are not used; the rest of the VUI
                    // is not parsed.
                    rbsp.GetBits(3); // struct type
                    rbsp.GetBool(); // full-range
                    var colorDescription = rbsp.GetBool();
                    if (colorDescription)
                    {
                        rbsp.GetBits(8); // col-primaries
                        rbsp.GetBits(8); // transfer chars
                        rbsp.GetBits(8); // matrix coefficients
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads frame cropping offsets and converts them from crop units to pixels. ChromaFormat
        /// must already be set, so this runs after the profile-specific fields.
        /// </summary>
        private CropDimension GetCropDimension(RawByteSequencePayload rbsp, bool frameMbsOnly)
        {
            var frameCropping = rbsp.GetBool();
            if (!frameCropping)
            {
                return new CropDimension();
            }

            var left = (int)rbsp.GetUnsignedExpGolombNumber();
            var right = (int)rbsp.GetUnsignedExpGolombNumber();
            var top = (int)rbsp.GetUnsignedExpGolombNumber();
            var bottom = (int)rbsp.GetUnsignedExpGolombNumber();

            var subWC = 1;
            // For 4:2:0 and 4:2:2 the horizontal crop unit is 2 pixels; for 4:0:0 and 4:4:4 it is
            // 1.
            var subHC = ChromaFormat == 1 || ChromaFormat == 2 ? 1 : 0;

            var unitX = subWC << subHC;
            // The vertical unit doubles for 4:2:0 and doubles again for field coding; for example
            // 4:2:0 frames use 2, so a bottom offset of 4 crops 8 rows (1088 to 1080).
            var unitY = (frameMbsOnly ? 1 : 2) << (ChromaFormat == 1 ? 1 : 0);

            return new CropDimension(left * unitX, top * unitY, right * unitX, bottom * unitY);
        }

        /// <summary>
        /// Parses the high-profile fields: chroma format, bit depths and scaling matrices. Returns
        /// false on the first out-of-range value, leaving the parse incomplete.
        /// </summary>
        private bool ValidateProfileSpecificValues(RawByteSequencePayload rbsp)
        {
            ChromaFormat = rbsp.GetUnsignedExpGolombNumber();

            if (ChromaFormat > 3)
            {
                TraceInvalidPayload($"Invalid chroma value: {ChromaFormat}");
                return false;
            }

            // separate_colour_plane_flag is present only for 4:4:4.
            if (ChromaFormat == 3) //  sep colour
            {
                SeparateColourFlag = rbsp.GetBool();
            }

            // Bit depths are stored minus 8; for example a coded 2 gives 10 bits. The limit is 14.
            BitDepthLuma = rbsp.GetUnsignedExpGolombNumber() + 8;
            if (BitDepthLuma > 14)
            {
                TraceInvalidPayload($"Invalid luma value: {BitDepthLuma}");
                return false;
            }

            BitDepthChroma = rbsp.GetUnsignedExpGolombNumber() + 8;
            if (BitDepthChroma > 14)
            {
                TraceInvalidPayload($"Invalid chroma depth value: {BitDepthChroma}");
                return false;
            }

            rbsp.GetBool(); // transform bypass

            if (rbsp.GetBool()) // scaling matrix
            {
                // 4:4:4 carries 12 scaling lists instead of 8; the first 6 are 4x4 lists with 16
                // entries, and the rest are 8x8 lists with 64.
                var listCount = ChromaFormat != 3 ? 8 : 12;

                for (var index = 0; index < listCount; index++)
                {
                    var scalingListPresentFlag = rbsp.GetBool();

                    if (scalingListPresentFlag)
                    {
                        var size = index < 6 ? 16 : 64;

                        if (!ValidateScalingList(rbsp, size))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
