/*
 * Describes a stream entity through Field-tagged settings for block size, connection, multicast
 * address and port, UDP port, stream number and type, plus the Guids of its camera and device.
 * Camera has only a getter, while Device and every other property can be set. GetCompressionsAsync
 * reads the stream's compression entries separately from these fields.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represent a stream entity
    /// </summary>
    public interface IStreamEntity : IEntity
    {
        [Field("BlockSize")]
        int BlockSize { get; set; }

        [Field("Camera")]
        Guid Camera { get; }

        [Field("ConfiguredConnection")]
        string ConfiguredConnection { get; set; }

        [Field("Device")]
        Guid Device { get; set; }

        [Field("IsPresent")]
        bool IsPresent { get; set; }

        [Field("LegacyConfigurations")]
        string LegacyConfigurations { get; set; }

        [Field("MulticastAddress")]
        string MulticastAddress { get; set; }

        [Field("MulticastPort")]
        int MulticastPort { get; set; }

        [Field("Number")]
        int Number { get; set; }

        [Field("StreamType")]
        string StreamType { get; set; }

        /// <summary>
        /// SupportedBlockSize and SupportedConnection are single strings that sit beside the
        /// configured BlockSize and ConfiguredConnection values.
        /// </summary>
        [Field("SupportedBlockSize")]
        string SupportedBlockSize { get; set; }

        [Field("SupportedConnection")]
        string SupportedConnection { get; set; }

        [Field("UDPPort")]
        int UDPPort { get; set; }

        Task<ObservableCollection<ICompression>> GetCompressionsAsync();
    }
}
