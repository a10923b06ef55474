/*
 * Reads H.264 raw byte sequence payloads bit by bit. MpegBitstream removes emulation prevention
 * bytes as bytes are fetched, and StandardBitstream packs them into a 32-bit window and serves bit
 * fields. The outer class adds Exp-Golomb decoding and the end-of-payload checks used by
 * parameter-set parsers. Bookmarks snapshot the whole read state, so look-ahead checks such as
 * HasMoreData can restore the position afterwards.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
    using System;
    using System.Linq;

    internal class RawByteSequencePayload
    {
        /// <summary>
        /// H.264 inserts this byte after two zero bytes so that payload data cannot mimic a start
        /// code.
        /// </summary>
        private const int EmulationPreventionByte = 3;

        #region Buffers

        private class StandardBitstream
        {
            /// <summary>
            /// For n from 1 to 32, BitMask[n] has the low n bits set; for example, BitMask[3] = 7.
            /// It doubles as 2^n - 1 in Exp-Golomb decoding.
            /// </summary>
            public static readonly uint[] BitMask;

            /// <summary>
            /// An exclusive end index (offset + size), not a length.
            /// </summary>
            protected readonly int Size;
            protected int ByteOffset;
            protected int ZeroCount;
            public readonly byte[] Data;

            /// <summary>
            /// The number of unread bits, counted from the least significant end of CurrentDword.
            /// </summary>
            public int SingleBitsAvailableCount { get; private set; }

            public uint CurrentDword { get; private set; }

            public bool DataLeft { get { return ByteOffset < Size || SingleBitsAvailableCount > 0; } }

            /// <summary>
            /// Counts bits left in CurrentDword; the count is a multiple of 8 exactly when at a
            /// byte boundary.
            /// </summary>
            public bool IsByteAligned { get { return SingleBitsAvailableCount % 8 == 0; } }

            #region Init

            static StandardBitstream()
            {
                BitMask = Enumerable.Range(0, sizeof(uint) * 8 + 1).Select(x => UInt32.MaxValue >> (sizeof(uint) * 8 - x)).ToArray();
            }

            /// <summary>
            /// Loads the first window at once, so reads start at the first bit of Data[offset].
            /// </summary>
            public StandardBitstream(byte[] data, int offset, int size)
            {
                Data = data;
                Size = size + offset;
                ByteOffset = offset;

                MoveNextDword();
            }

            #endregion

            public RbspBookmark GetBookmark()
            {
                return new RbspBookmark
                {
                    BitOffset = SingleBitsAvailableCount,
                    ZeroCount = ZeroCount,
                    ByteOffset = ByteOffset,
                    CurrentDword = CurrentDword
                };
            }

            /// <summary>
            /// Data and Size are fixed per stream, so these four values fully restore a position,
            /// including the zero run that emulation-prevention stripping depends on.
            /// </summary>
            public void GoTo(RbspBookmark bookmark)
            {
                ZeroCount = bookmark.ZeroCount;
                ByteOffset = bookmark.ByteOffset;
                CurrentDword = bookmark.CurrentDword;
                SingleBitsAvailableCount = bookmark.BitOffset;
            }

            protected virtual byte ReadByte()
            {
                return Data[ByteOffset++];
            }

            #region Reading data

            protected void MoveNextDword()
            {
                // Shifts in up to four bytes and adds 8 available bits per byte read. The count is
                // added to rather than set, because GetBits may still owe bits saved from the old
                // window.
                if (ByteOffset < Size)
                {
                    CurrentDword = (CurrentDword << 8) | ReadByte();
                    if (ByteOffset < Size)
                    {
                        CurrentDword = (CurrentDword << 8) | ReadByte();
                        if (ByteOffset < Size)
                        {
                            CurrentDword = (CurrentDword << 8) | ReadByte();
                            if (ByteOffset < Size)
                            {
                                CurrentDword = (CurrentDword << 8) | ReadByte();
                                SingleBitsAvailableCount += sizeof(uint) * 8;
                            }
                            else
                            {
                                SingleBitsAvailableCount += sizeof(uint) * 8 - 8;
                            }
                        }
                        else
                        {
                            SingleBitsAvailableCount += sizeof(uint) * 8 - 16;
                        }
                    }
                    else
                    {
                        SingleBitsAvailableCount += sizeof(uint) * 8 - 24;
                    }
                }
            }

            public uint GetBits(int numberOfBits)
            {
                uint result;
                if (numberOfBits <= SingleBitsAvailableCount)
                {
                    SingleBitsAvailableCount -= numberOfBits;
                    result = CurrentDword >> SingleBitsAvailableCount;
                }
                else
                {
                    // For example, with 3 bits left and 5 requested, remainingBits is 2 and the
                    // old 3 bits are saved shifted left by 2. A refill makes the count 35 and then
                    // 30, and the top 2 bits of the new window fill the gap.
                    int remainingBits = numberOfBits - SingleBitsAvailableCount;

                    // Get current
                    result = CurrentDword << remainingBits;

                    // Get remaining
                    MoveNextDword();
                    SingleBitsAvailableCount -= numberOfBits;
                    if (SingleBitsAvailableCount >= 0)
                    {
                        result |= BitMask[remainingBits] & (CurrentDword >> SingleBitsAvailableCount);
                    }
                    else
                    {
                        // Fewer bytes remained than were needed, so the missing low bits are
                        // filled with zeros and the count clamps to 0.
                        result |= BitMask[remainingBits] & (CurrentDword << -SingleBitsAvailableCount);
                        SingleBitsAvailableCount = 0;
                    }
                }

                return result & BitMask[numberOfBits];
            }

            public byte GetByte()
            {
                return (byte)GetBits(8);
            }

            public void SkipBits(int numberOfBits)
            {
                // A negative count is paid off one window refill at a time; running out of data
                // simply leaves the stream at its end.
                SingleBitsAvailableCount -= numberOfBits;
                while (SingleBitsAvailableCount < 0 && ByteOffset < Size)
                {
                    MoveNextDword();
                }

                if (SingleBitsAvailableCount < 0)
                    SingleBitsAvailableCount = 0;
            }

            public uint PeekBits(int numberOfBits)
            {
                while (SingleBitsAvailableCount < numberOfBits && ByteOffset < Size)
                {
                    CurrentDword = (CurrentDword << 8) | ReadByte();
                    SingleBitsAvailableCount += 8;
                }

                // The result is left-aligned, with the next unread bit at bit 31, and bits beyond
                // numberOfBits are not masked off. The read position does not move, though more
                // bytes may be pulled into the window.
                return CurrentDword << ((sizeof(uint) * 8) - SingleBitsAvailableCount);
            }
            #endregion
        }

        private class MpegBitstream : StandardBitstream
        {
            public MpegBitstream(byte[] data, int offset, int size) : base(data, offset, size)
            {
            }

            protected override byte ReadByte()
            {
                // 00 00 03 01 yields 00 00 01: the 03 is dropped, the zero run resets and the
                // following byte is returned instead. A 03 at the very end yields 0.
                if (ZeroCount >= 2 && Data[ByteOffset] == EmulationPreventionByte)
                {
                    // Strip emulation prevention byte
                    ByteOffset++;
                    ZeroCount = 0;

                    if (ByteOffset >= Size)
                        return 0;
                }

                if (Data[ByteOffset] == 0)
                    ZeroCount++;
                else
                    ZeroCount = 0;

                return Data[ByteOffset++];
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Returns the whole underlying array, not just the range being parsed.
        /// </summary>
        public byte[] DataBuffer { get { return _stream.Data; } }

        #region Init

        public RawByteSequencePayload(byte[] data, int size, int offset)
        {
            // Checked up front because the bitstream only bounds its reads by the end index, not
            // by the array length.
            if (size + offset > data.Length)
                throw new IndexOutOfRangeException("The array is too small for the reported data size");

            _stream = new MpegBitstream(data, offset, size);
        }

        #endregion

        #region Stream base

        public uint GetBits(int numberOfBits)
        {
            return _stream.GetBits(numberOfBits);
        }

        public void SkipBits(int numberOfBits)
        {
            _stream.SkipBits(numberOfBits);
        }

        public bool GetBool()
        {
            return (_stream.GetBits(1) == 1);
        }

        /// <summary>
        /// Returns one byte from the current position in the buffer
        /// </summary>
        public byte GetByte()
        {
            return _stream.GetByte();
        }

        /// <summary>
        /// Returns the next number of bits, from the current position in the buffer, without
        /// advancing the stream
        /// </summary>
        public uint PeekBits(int numberOfBits)
        {
            return _stream.PeekBits(numberOfBits);
        }
        #endregion

        public int GetSignedExpGolombNumber()
        {
            // Maps codeNum 0, 1, 2, 3, 4 to 0, 1, -1, 2, -2: odd values become positive (k+1)/2
            // and even ones become -k/2.
            uint codeNum = GetUnsignedExpGolombNumber();

            // Odd number
            if ((codeNum & 1) == 1)
                return (int)(codeNum >> 1) + 1;

            return -(int)(codeNum >> 1); // Even or zero
        }

        public uint GetUnsignedExpGolombNumber()
        {
            if (GetBool())
                return 0;

            // Counts the zeros before the first 1 bit, capped at 32, then returns 2^n - 1 plus the
            // next n bits; for example, 00101 has n = 2 and gives 3 + 1 = 4.
            int leadingZeroBits = 1;
            while (leadingZeroBits < 32 && !GetBool())
                ++leadingZeroBits;

            return StandardBitstream.BitMask[leadingZeroBits] + GetBits(leadingZeroBits);
        }
        #endregion
        #region Stream utilities

        /// <summary>
        /// Returns whether there is any more data in the buffer
        /// </summary>
        public bool HasMoreData()
        {
            bool result = false;

            // Follows more_rbsp_data in H.264: it is false when only zeros remain, and otherwise
            // true unless what is left is exactly a stop bit, alignment zeros and zero padding.
            // The position is restored either way.
            if (!EndOfBufferReached(true))
            {
                RbspBookmark bookmark = GetBookmark();
                if (!RbspTrailingBits() || !EndOfBufferReached(true))
                {
                    result = true;
                }
                GoTo(bookmark);

            }

            return result;
        }

        public RbspBookmark GetBookmark()
        {
            return _stream.GetBookmark();
        }

        public void GoTo(RbspBookmark bookmark)
        {
            _stream.GoTo(bookmark);
        }


        /// <summary>
        /// Checks whether the end of a buffer has been reached
        /// If checkForZeros is set to true, only zeros are looked at (stop bit not taken into account)
        /// </summary>
        public bool EndOfBufferReached(bool checkForZeros = true)
        {
            if (!_stream.DataLeft)
                return true;

            return (checkForZeros) && IsOnlyZeros();
        }

        private bool IsOnlyZeros()
        {
            bool onlyZeros = true;

            // Save the read pointer position
            RbspBookmark oldReadPosition = _stream.GetBookmark();

            // First drains the bits already in the window one by one, then checks whole refilled
            // windows; the bookmark restores the position afterwards.
            while ((_stream.SingleBitsAvailableCount > 0) && onlyZeros)
                onlyZeros = (GetBool() == false);

            while (onlyZeros && _stream.DataLeft)
            {
                _stream.SkipBits(32);

                // Look at up to 4 bytes left in the buffer
                onlyZeros = (_stream.CurrentDword == 0);
            }

            _stream.GoTo(oldReadPosition);

            return onlyZeros;
        }

        private bool RbspTrailingBits()
        {
            bool result = false;

            // Uses the strict end test, so an all-zero remainder still lets the stop bit be read,
            // and that read then fails.
            if (!EndOfBufferReached(false)) // Included end
            {
                result = GetBool(); // Stop bit

                while (!_stream.IsByteAligned)
                {
                    result &= (GetBool() == false); // Assuming our stream backend feeds 0s
                }
            }

            return result;
        }

        #endregion

        #region Data Members

        public struct RbspBookmark
        {
            public int ByteOffset;
            /// <summary>
            /// Holds the unread bit count of the window, not an offset from the start.
            /// </summary>
            public int BitOffset;
            public int ZeroCount;
            public uint CurrentDword;
        }

        private readonly StandardBitstream _stream;

        #endregion
    }
}
