using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Text;

namespace Lantedor.Mobile.Video.Extensions
{
    public static class PtzCapabilitiesInfoExtensions
    {
        /// <summary>
        /// Returns whether the given Ptz command is supported from the queried param
        /// </summary>
        /// <param name="ptzCapabilitiesInfo">The capabilities param</param>
        /// <param name="command">The command we want to verify that it's supported.</param>
        /// <returns>True if <paramref name="command"/> is supported. False otherwise.</returns>
        public static bool IsSupportedCommand(this IPtzCapabilitiesInfo ptzCapabilitiesInfo, PtzCommandType command)
        {
            bool isCommandSupported = false;
            var ascii = new ASCIIEncoding();

            // A null or empty capability string means no command is supported, including zoom
            // commands.
            if (string.IsNullOrEmpty(ptzCapabilitiesInfo.SupportedCommands))
            {
                return false;
            }

            // Commands that we can't check from capabilities
            switch (command)
            {
                // Zoom commands (Zoom and ContinuousZoom are one value) are reported as supported
                // whenever any capability string exists.
                case PtzCommandType.Zoom:
                    {
                        return true;
                    }
            }

            // SupportedCommands is read as hex digits, each holding four commands' bits, most
            // significant bit first.
            var byteArray = ascii.GetBytes(ptzCapabilitiesInfo.SupportedCommands);
            // Example: command 6 reads character 1 and bit index 3 - 2 = 1; for 'C' (value 12,
            // binary 1100) that bit is 0, so unsupported.
            int index = (int)command / 4;

            // A command beyond the string's length is unsupported.
            if (index < byteArray.Length)
            {
                var b = byteArray[index];

                var letterConvert = '0';
                // Characters above 64 are treated as uppercase hex letters; lowercase letters are
                // not handled separately.
                if (b > 64)
                {
                    letterConvert = '7'; // uppercase letter ascii starts at 65, minus 10 to start at position 10.
                }

                b = (byte)(b - letterConvert);

                var bitIndex = 3 - ((int)command % 4);
                isCommandSupported = (((b >> bitIndex) & 1) == 1);
            }

            return isCommandSupported;
        }
    }
}
