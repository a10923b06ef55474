/*
 * Builds an H.264 sequence parameter set bit by bit and checks the profile, level, cropping,
 * resolution and pixel aspect ratio that Sps reads from it. BitWriter packs fixed-width fields and
 * unsigned Exp-Golomb codes most significant bit first, so the calls must follow the field order
 * of the SPS syntax.
 */
using System.Collections.Generic;
using Lantedor.Mobile.UI.Core.Video.H264;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.MobileUICore
{
    public class SpsTests
    {
        [Fact]
        public void MainProfile1080pSpsGivesCroppedSizeAndAspectRatio()
        {
            // 1920x1088 in macroblocks, cropped 4 chroma rows at the bottom, VUI with a 4:3 pixel
            // aspect ratio.
            var bits = new BitWriter();
            bits.Put(0x67, 8);                  // NAL header: SPS
            bits.Put(77, 8);                    // profile_idc: Main
            bits.Put(0x40, 8);                  // constraint flags, reserved bits zero
            bits.Put(40, 8);                    // level_idc 4.0
            bits.Ue(0);                         // seq_parameter_set_id
            bits.Ue(0);                         // log2_max_frame_num_minus4
            bits.Ue(0);                         // pic_order_cnt_type
            bits.Ue(2);                         // log2_max_pic_order_cnt_lsb_minus4
            bits.Ue(1);                         // max_num_ref_frames
            bits.Put(0, 1);                     // gaps_in_frame_num_allowed
            // 120 macroblocks of 16 pixels give a coded width of 1920.
            bits.Ue(119);                       // pic_width_in_mbs_minus1
            // With frame_mbs_only set, each map unit is one macroblock row, so 68 units give 1088
            // rows.
            bits.Ue(67);                        // pic_height_in_map_units_minus1
            bits.Put(1, 1);                     // frame_mbs_only
            bits.Put(1, 1);                     // direct_8x8_inference
            bits.Put(1, 1);                     // frame_cropping
            // Crop offsets left, right, top and bottom; Main profile carries no chroma format, so
            // 4:2:0 applies and each unit is two rows, turning 4 into the asserted 8 and 1088 - 8
            // into 1080.
            bits.Ue(0); bits.Ue(0); bits.Ue(0); bits.Ue(4);
            bits.Put(1, 1);                     // vui_parameters_present
            bits.Put(1, 1);                     // aspect_ratio_info_present
            bits.Put(14, 8);                    // aspect_ratio_idc 14: 4:3
            bits.Put(0, 1);                     // overscan_info_present
            bits.Put(0, 1);                     // video_signal_type_present
            // The bits after the stop bit stay zero, padding the last byte.
            bits.Put(1, 1);                     // rbsp stop bit
            var nal = bits.ToArray();

            var sps = new Sps();
            var valid = sps.Validate(new ByteArrayBuffer(nal), nal.Length - 1, 1);

            Assert.True(valid);
            Assert.Equal(Sps.H264Profile.Main, sps.Profile);
            Assert.Equal(Sps.H264Level.Level4, sps.Level);
            Assert.Equal(new CropDimension(0, 0, 0, 8), sps.CropDimension);
            Assert.Equal(new Size(1920, 1080), sps.Resolution);
            Assert.Equal(new PixelAspectRatio(4, 3), sps.AspectRatio);
        }

        private sealed class BitWriter
        {
            private readonly List<byte> _bytes = new List<byte>();
            private int _bitCount;

            /// <summary>
            /// Writes the low count bits of value, highest first, starting a new zero byte at each
            /// byte boundary; Put(77, 8) at the start yields the byte 0x4D.
            /// </summary>
            public void Put(uint value, int count)
            {
                for (var i = count - 1; i >= 0; i--)
                {
                    if (_bitCount % 8 == 0)
                        _bytes.Add(0);
                    if (((value >> i) & 1) != 0)
                        _bytes[_bytes.Count - 1] |= (byte)(0x80 >> (_bitCount % 8));
                    _bitCount++;
                }
            }

            // Unsigned Exp-Golomb: value+1 in binary, after as many zeros as it has bits less one.
            public void Ue(uint value)
            {
                // For 4, code is 5 (101) with length 3, so two zeros then 101 give 00101; for 0 no
                // zeros are written, just a 1.
                var code = value + 1;
                var length = 0;
                for (var v = code; v != 0; v >>= 1)
                    length++;
                Put(0, length - 1);
                Put(code, length);
            }

            public byte[] ToArray() => _bytes.ToArray();
        }
    }
}
