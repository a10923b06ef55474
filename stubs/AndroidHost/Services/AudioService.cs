// A stand-in for the phone's speaker on this machine: what it plays is a line on the screen, a
// link as it is, a recording by what its header says (a WAV file's format and length).
using System;
using System.Buffers.Binary;
using System.Text;
using Lantedor.Mobile.Interfaces.Services;

namespace AndroidHost
{
    public sealed class AudioService : IAudioService
    {
        private string _sound;

        public void Init(string url) => _sound = url;

        public void Init(byte[] raw) => _sound = Describe(raw);

        public void Play() => MainActivity.Current?.Screen.WriteLine("sound: " + _sound);

        /// <summary>
        /// A WAV recording (RIFF, WAVE, its fmt and data chunks) as its format and length; any
        /// other data as its size.
        /// </summary>
        internal static string Describe(byte[] raw)
        {
            if (raw.Length < 12 || Encoding.ASCII.GetString(raw, 0, 4) != "RIFF" || Encoding.ASCII.GetString(raw, 8, 4) != "WAVE")
                return $"{raw.Length} bytes";
            int channels = 0, rate = 0, bytesPerSecond = 0;
            for (int at = 12; at + 8 <= raw.Length;)
            {
                var chunk = Encoding.ASCII.GetString(raw, at, 4);
                int size = BinaryPrimitives.ReadInt32LittleEndian(raw.AsSpan(at + 4));
                if (chunk == "fmt " && size >= 16)
                {
                    channels = BinaryPrimitives.ReadInt16LittleEndian(raw.AsSpan(at + 10));
                    rate = BinaryPrimitives.ReadInt32LittleEndian(raw.AsSpan(at + 12));
                    bytesPerSecond = BinaryPrimitives.ReadInt32LittleEndian(raw.AsSpan(at + 16));
                }
                else if (chunk == "data" && bytesPerSecond > 0)
                {
                    size = Math.Min(size, raw.Length - at - 8);
                    return $"WAV {rate} Hz, {channels} channel{(channels == 1 ? "" : "s")}, {(double)size / bytesPerSecond:0.00} s";
                }

                at += 8 + size + (size & 1);
            }

            return $"{raw.Length} bytes";
        }
    }
}
