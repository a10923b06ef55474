/*
 * Wraps a byte array as an IBuffer whose DataOffset marks where the payload begins.
 * ParameterSet.Validate adds that offset to the offset it is given.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
	using System;

	internal sealed class ByteArrayBuffer : IBuffer
	{
		private int _dataOffset;

		public ByteArrayBuffer(byte[] data)
		{
			Data = data;
		}

		#region IBuffer Members

		/// <inheritdoc/>
		public byte[] Data { get; set; }

		/// <inheritdoc/>
		public int DataOffset
		{
			get
			{
				return _dataOffset;
			}

			set
			{
				// An offset equal to Data.Length is accepted and leaves an empty remainder; only
				// larger values throw.
				if (value > Data.Length)
					ThrowDataOffsetException();

				_dataOffset = value;
			}
		}

		#endregion IBuffer Members

		#region Exceptions

		internal static void ThrowDataOffsetException()
		{
			throw new ArgumentOutOfRangeException("DataOffset", "DataOffset must be smaller than the full Data length");
		}

		#endregion Exceptions
	}
}
