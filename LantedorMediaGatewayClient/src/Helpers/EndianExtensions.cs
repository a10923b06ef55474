using System.Buffers.Binary;

namespace Lantedor.Media.Gateway.Client.Helpers
{
    public static class EndianExtensions
    {
        /// <summary>
        /// Reverses the byte order of a value read with BitConverter; a missing value throws.
        /// </summary>
        public static int SwitchEndian(this int? value)
        {
            return BinaryPrimitives.ReverseEndianness(value.Value);
        }
    }
}
