/*
 * Base class for H.264 parameter-set parsers. Validate wraps the byte range in a
 * RawByteSequencePayload, lets the subclass parse it through UpdateContent and records the outcome
 * in IsValid; an ArgumentOutOfRangeException is treated as failure.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
	using System;

	internal abstract class ParameterSet
	{
		/// <summary>
		/// Non-null while a parse is under way and after a successful one; it is cleared on
		/// failure, which silences TraceInvalidPayload.
		/// </summary>
		private byte[] _validPayload = null;

		public bool IsValid { get; private set; }

		public bool Validate( IBuffer payload, int size, int offset )
		{
			return Validate( payload.Data, size, payload.DataOffset + offset );
		}

		public bool Validate( byte[] payload, int size, int offset )
		{
			_validPayload = payload;
			bool valid = false;

			try
			{
				RawByteSequencePayload rbsp = new RawByteSequencePayload( payload, size, offset );
				valid = UpdateContent( rbsp );
			}
			catch (ArgumentOutOfRangeException)
			{
				valid = false;
			}
			finally
			{
				if (!valid)
					_validPayload = null;
			}
			
			IsValid = valid;
			return valid;
		}

		protected void TraceInvalidPayload( string message )
		{
			if (_validPayload == null)
				return;

			Console.WriteLine( "Invalid payload: " + message );
		}

		protected bool ValidateScalingList( RawByteSequencePayload rbsp, int listSize )
		{
			int lastScale = 8;
			for (int i = 0; i < listSize; ++i)
			{
				int deltaScale = rbsp.GetSignedExpGolombNumber();
				if (deltaScale < -128 || deltaScale > 127)
				{
					TraceInvalidPayload( "error while parsing scaling list" );
					return false;
				}

				// Wraps modulo 256: lastScale 8 with delta -8 gives 0, which ends the list early,
				// while delta 5 gives 13.
				int nextScale = (lastScale + deltaScale + 256) % 256;
				if (nextScale == 0) // Assume rest of this scaling_list is equal to last scale
				{
					break;
				}

				lastScale = nextScale;
			}

			return true;
		}

		protected abstract bool UpdateContent( RawByteSequencePayload rbsp );
	}
}
