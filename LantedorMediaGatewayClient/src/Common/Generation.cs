using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// The number of a play or seek request; Next gives the following one and leaves this one as
    /// it is.
    /// </summary>
    public class Generation : IGeneration
    {
        public static readonly Generation First = new Generation(1);

        /// <summary>
        /// Generation values of a pulled frame's header that mark an H.264 segment or a raw H.264
        /// frame instead of a JPEG image.
        /// </summary>
        public const int GenerationH264 = -2;
        public const int GenerationH264RawFrame = -3;

        public int Number { get; }

        public Generation(int number)
        {
            Number = number;
        }

        public IGeneration Next()
        {
            return new Generation(Number + 1);
        }

        public int Serialize()
        {
            return Number;
        }
    }
}
