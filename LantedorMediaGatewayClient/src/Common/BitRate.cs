using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// Defines a bit rate.
    /// </summary>
    /// <remarks>Immutable.</remarks>
    public struct BitRate : IComparable
    {
        /// <summary>
        /// Not used by any code in this file.
        /// </summary>
        private const String RateField = "BytesPerSec";

        /// <summary>Bits per byte.</summary>
        private const Int64 BitsPerByte = 8;

        /// <summary>
        /// Byte units are binary (1024) while bit units below are decimal (1000), so KBytes and
        /// KBits differ by more than a factor of 8.
        /// </summary>
        private const Double BytesPerKilobyte = 1024.0;

        private const Double BytesPerMegabyte = 1048576;

        /// <summary>Bits per kilobit.</summary>
        private const Double BitsPerKilobits = 1000;

        /// <summary>Bits per megabit.</summary>
        private const Double BitsPerMegabits = 1000000;

        /// <summary>Value.</summary>
        private UInt64 m_nBytesPerSecond;

        /// <summary>Gets the bit rate, in bytes per second.</summary>
        /// <value>The rate, in bytes per second.</value>
        public UInt64 BytesPerSecond
        {
            get { return m_nBytesPerSecond; }
        }

        /// <summary>Returns the current value of the BitRate, in bits per second.</summary>
        /// <value>The rate, in bits per second.</value>
        public UInt64 BitsPerSecond
        {
            // Multiplication is unchecked, so rates above UInt64.MaxValue / 8 bytes per second
            // wrap around.
            get { return (UInt64)(m_nBytesPerSecond * BitsPerByte); }
        }

        /// <summary>Returns the bit rate expressed in kilobytes per second.</summary>
        /// <value>The rate, in kilobytes per second.</value>
        public Double KBytesPerSecond
        {
            get { return m_nBytesPerSecond / BytesPerKilobyte; }
        }

        /// <summary>Returns the bit rate expressed in kilobits per second.</summary>
        /// <value>The rate, in kilobits per second.</value>
        public Double KBitsPerSecond
        {
            // Example: 1000 bytes per second is 8000 bits per second, which is 8.0 kilobits per
            // second.
            get { return (UInt64)(m_nBytesPerSecond * BitsPerByte) / BitsPerKilobits; }
        }

        /// <summary>Returns the bit rate expressed in megabits per second.</summary>
        /// <value>The rate, in megabits per second.</value>
        public Double MBitsPerSecond
        {
            get { return (UInt64)(m_nBytesPerSecond * BitsPerByte) / BitsPerMegabits; }
        }

        /// <summary>Returns the bit rate expressed in megabytes per second.</summary>
        /// <value>The rate, in megabytes per second.</value>
        public Double MBytesPerSecond
        {
            // Example: 1,048,576 bytes per second is exactly 1.0 megabytes per second.
            get { return m_nBytesPerSecond / BytesPerMegabyte; }
        }

        /// <summary>Creates a bit rate from the specified value, as bytes per second.</summary>
        /// <param name="bytesPerSecond">The number of bytes per second.</param>
        public BitRate(UInt64 bytesPerSecond)
        {
            // An unsigned value is never below zero, so this stores the argument as given.
            m_nBytesPerSecond = (UInt64)((bytesPerSecond > 0) ? bytesPerSecond : 0);
        }

        /// <summary>Creates a bit rate from the specified value, as bytes over the specified timespan.</summary>
        /// <param name="bytes">The number of bytes.</param>
        /// <param name="deltaTime">The duration of the timespan.</param>
        public BitRate(UInt64 bytes, TimeSpan deltaTime)
        {
            // A zero or negative span gives a zero rate instead of dividing by zero.
            Double deltaTimeInSeconds = deltaTime.TotalSeconds;
            if (deltaTimeInSeconds > 0)
                m_nBytesPerSecond = (UInt64)(bytes / deltaTimeInSeconds);
            else
                m_nBytesPerSecond = 0;
        }

        /// <summary>Zero.</summary>
        public static readonly BitRate Zero = new BitRate(0);

        /// <summary>Instantiates a new <see cref="BitRate"/> from the specified value in bits per second.</summary>
        /// <param name="bitsPerSecond">The value, in bits per second.</param>
        public static BitRate FromBitsPerSecond(UInt64 bitsPerSecond)
        {
            // Bits are truncated to whole bytes, so 15 bits per second becomes 1 byte per second.
            return new BitRate { m_nBytesPerSecond = (UInt64)(bitsPerSecond / BitsPerByte) };
        }

        /// <summary>Instantiates a new <see cref="BitRate"/> from the specified value in bytes per second.</summary>
        /// <param name="bytesPerSecond">The value, in bytes per second.</param>
        public static BitRate FromBytesPerSecond(UInt64 bytesPerSecond)
        {
            return new BitRate { m_nBytesPerSecond = bytesPerSecond };
        }

        /// <summary>Instantiates a new <see cref="BitRate"/> from the specified value in kilobits per second.</summary>
        /// <param name="kbitsPerSecond">The value, in kilobits per second.</param>
        public static BitRate FromKBitsPerSecond(Double kbitsPerSecond)
        {
            // Example: 8 kilobits per second is 8000 bits, which is 1000 bytes per second.
            return new BitRate { m_nBytesPerSecond = (UInt64)(kbitsPerSecond * BitsPerKilobits / BitsPerByte) };
        }

        /// <summary>Instantiates a new <see cref="BitRate"/> from the specified value in kilobytes per second.</summary>
        /// <param name="kbytesPerSecond">The value, in kilobytes per second.</param>
        public static BitRate FromKBytesPerSecond(Double kbytesPerSecond)
        {
            return new BitRate { m_nBytesPerSecond = (UInt64)(kbytesPerSecond * BytesPerKilobyte) };
        }

        /// <summary>Instantiates a new <see cref="BitRate"/> from the specified value in megabits per second.</summary>
        /// <param name="mbitsPerSecond">The value, in megabits per second.</param>
        public static BitRate FromMBitsPerSecond(Double mbitsPerSecond)
        {
            // Negative or NaN inputs turn into undefined UInt64 values in this conversion, so
            // callers must pass non-negative rates.
            return new BitRate { m_nBytesPerSecond = (UInt64)(mbitsPerSecond * BitsPerMegabits / BitsPerByte) };
        }

        /// <summary>Instantiates a new <see cref="BitRate"/> from the specified value in megabytes per second.</summary>
        /// <param name="mBytesPerSecond">The value, in megabytes per second.</param>
        public static BitRate FromMBytesPerSecond(Double mBytesPerSecond)
        {
            return new BitRate { m_nBytesPerSecond = (UInt64)(mBytesPerSecond * BytesPerMegabyte) };
        }

        /// <summary>Indicates whether the current <see cref="BitRate"/> is equal to another object.</summary>
        /// <param name="obj">An object.</param>
        /// <filterpriority>2</filterpriority>
        public override Boolean Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is BitRate))
            {
                return false;
            }

            return Equals((BitRate)obj);
        }

        /// <summary>Returns the hash code for this object.</summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        /// <filterpriority>2</filterpriority>
        public override Int32 GetHashCode()
        {
            // Consistent with equality, which compares only the byte rate.
            return BytesPerSecond.GetHashCode();
        }

        /// <summary>Indicates whether this instance and a specified object are equal.</summary>
        /// <param name="other">An object.</param>
        public Boolean Equals(BitRate other)
        {
            // Equality compares only the byte rate, so rates built through different units are
            // equal when they truncate to the same bytes.
            return this == other;
        }

        /// <summary>Converts the numeric value to its equivalent string representation.</summary>
        /// <returns>The string representation of the current value.</returns>
        /// <filterpriority>2</filterpriority>
        public override String ToString()
        {
            return String.Format("{0} bytes per second", BytesPerSecond);
        }

        /// <summary>Compares this instance to an object of the same type.</summary>
        /// <returns>An integer that indicates the relationship between the two objects:A number greateri than zero-The first instance has a higher relative magnitude.This instance is incomparable to the specified object, so it is treated as the greater of the two.A number less than zero-The first instance has a smaller relative magnitude.These two objects are equal.</returns>
        /// <filterpriority>2</filterpriority>
        /// <param name="obj">An object.</param>
        /// <exception cref="ArgumentException">obj is not a <see cref="BitRate"/> object.</exception>
        public Int32 CompareTo(Object obj)
        {
            if (obj == null)
            {
                // Null sorts before any rate.
                return 1;
            }

            if (!(obj is BitRate))
            {
                throw new ArgumentException(@"Argument must be a BitRate.");
            }

            BitRate otherBitRate = (BitRate)obj;
            return BytesPerSecond.CompareTo(otherBitRate.BytesPerSecond);
        }

        /// <summary>
        /// Addition of BitRates.
        /// </summary>
        /// <param name="lhs">The left hand side.</param>
        /// <param name="rhs">The right hand side.</param>
        /// <returns>The addition.</returns>
        /// <exception cref="OverflowException">The operation causes an overflow.</exception>
        public static BitRate operator +(BitRate lhs, BitRate rhs)
        {
            // Checked, so a sum past UInt64.MaxValue throws instead of wrapping.
            return new BitRate { m_nBytesPerSecond = checked(lhs.m_nBytesPerSecond + rhs.m_nBytesPerSecond) };
        }

        /// <summary>
        /// Substraction of BitRates.
        /// </summary>
        /// <param name="lhs">The left hand side.</param>
        /// <param name="rhs">The right hand side.</param>
        /// <returns>The subtraction.</returns>
        /// <exception cref="OverflowException">The operation causes an overflow.</exception>
        public static BitRate operator -(BitRate lhs, BitRate rhs)
        {
            // Checked, so subtracting a larger rate throws instead of wrapping to a huge value.
            return new BitRate { m_nBytesPerSecond = checked(lhs.m_nBytesPerSecond - rhs.m_nBytesPerSecond) };
        }

        /// <summary>Indicates whether the left-hand <see cref="BitRate"/> is equal to the right-hand <see cref="BitRate"/>.</summary>
        /// <param name="lhs">Left-hand <see cref="BitRate"/> to compare.</param>
        /// <param name="rhs">Right-hand <see cref="BitRate"/> to compare.</param>
        public static Boolean operator ==(BitRate lhs, BitRate rhs)
        {
            return lhs.BytesPerSecond == rhs.BytesPerSecond;
        }

        /// <summary>Indicates whether the left-hand <see cref="BitRate"/> is not equal to the right-hand <see cref="BitRate"/>.</summary>
        /// <param name="lhs">Left-hand <see cref="BitRate"/> to compare.</param>
        /// <param name="rhs">Right-hand <see cref="BitRate"/> to compare.</param>
        public static Boolean operator !=(BitRate lhs, BitRate rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>Indicates whether the left-hand <see cref="BitRate"/> is greater than the right-hand <see cref="BitRate"/>.</summary>
        /// <param name="lhs">Left-hand <see cref="BitRate"/> to compare.</param>
        /// <param name="rhs">Right-hand <see cref="BitRate"/> to compare.</param>
        public static Boolean operator >(BitRate lhs, BitRate rhs)
        {
            return lhs.BytesPerSecond > rhs.BytesPerSecond;
        }

        /// <summary>Indicates whether the left-hand <see cref="BitRate"/> is less than the right-hand <see cref="BitRate"/>.</summary>
        /// <param name="lhs">Left-hand <see cref="BitRate"/> to compare.</param>
        /// <param name="rhs">Right-hand <see cref="BitRate"/> to compare.</param>
        public static Boolean operator <(BitRate lhs, BitRate rhs)
        {
            return lhs.BytesPerSecond < rhs.BytesPerSecond;
        }

        /// <summary>Indicates whether the left-hand <see cref="BitRate"/> is greater than or equal to the right-hand <see cref="BitRate"/>.</summary>
        /// <param name="lhs">Left-hand <see cref="BitRate"/> to compare.</param>
        /// <param name="rhs">Right-hand <see cref="BitRate"/> to compare.</param>
        public static Boolean operator >=(BitRate lhs, BitRate rhs)
        {
            return lhs.BytesPerSecond >= rhs.BytesPerSecond;
        }

        /// <summary>Indicates whether the left-hand <see cref="BitRate"/> is less than or equal to the right-hand <see cref="BitRate"/>.</summary>
        /// <param name="lhs">Left-hand <see cref="BitRate"/> to compare.</param>
        /// <param name="rhs">Right-hand <see cref="BitRate"/> to compare.</param>
        public static Boolean operator <=(BitRate lhs, BitRate rhs)
        {
            return lhs.BytesPerSecond <= rhs.BytesPerSecond;
        }
    }

    /// <summary>
    /// Defines a extensions for BitRate sum operations.
    /// </summary>
    public static class SumExtensions
    {
        /// <summary>
        /// Compute the sum of the BitRates.
        /// </summary>
        /// <param name="sources">The sources.</param>
        /// <returns>The total sum.</returns>
        public static BitRate Sum(this IEnumerable<BitRate> sources)
        {

            // This addition is not checked, so the total wraps if it goes past UInt64.MaxValue.
            return new BitRate(sources.Aggregate((UInt64)0, (current, bitrate) => current + bitrate.BytesPerSecond));

        }
    }
}
