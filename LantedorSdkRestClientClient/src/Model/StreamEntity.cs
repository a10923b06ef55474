/*
 * Models a stream entity under the name "Streams", exposing its settings as typed properties and
 * its compression profiles as a relation of field objects. Each property reads or writes the field
 * named in its Field attribute through the Entity base's GetField and SetField. Camera has only a
 * getter, so callers can read it but cannot assign it through this class. GetCompressionsAsync
 * loads the "Compressions" relation as Compression objects, and Compression.InitializeAllFields
 * seeds each of its fields after the base initialization.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// <see cref="IStreamEntity"/> implementation to manipulate the Stream entity.
    /// </summary>
    /// <seealso cref="Entity" />
    /// <seealso cref="IStreamEntity" />
    [EntityType("Streams", typeof(IStreamEntity), typeof(StreamEntity))]
    public class StreamEntity : Entity, IStreamEntity
    {
        #region Properties
        /// <summary>
        /// BlockSize is held as an int, while SupportedBlockSize below is a string field.
        /// </summary>
        [Field("BlockSize")]
        public int BlockSize
        {
            get => GetField<int>();
            set => SetField(value);
        }

        /// <summary>
        /// This property is expression-bodied and has no setter, so this class never writes the
        /// Camera field; its value comes from what the entity already holds.
        /// </summary>
        [Field("Camera")]
        public Guid Camera => GetField<Guid>();

        [Field("ConfiguredConnection")]
        public string ConfiguredConnection
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("Device")]
        public Guid Device
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("IsPresent")]
        public bool IsPresent
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("LegacyConfigurations")]
        public string LegacyConfigurations
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// MulticastAddress is stored as a plain string, and this class does no parsing or checking
        /// of it.
        /// </summary>
        [Field("MulticastAddress")]
        public string MulticastAddress
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("MulticastPort")]
        public int MulticastPort
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("Number")]
        public int Number
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("StreamType")]
        public string StreamType
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("SupportedBlockSize")]
        public string SupportedBlockSize
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("SupportedConnection")]
        public string SupportedConnection
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("UDPPort")]
        public int UDPPort
        {
            get => GetField<int>();
            set => SetField(value);
        }
        #endregion

        /// <summary>
        /// Passing "Streams" ties a new, empty entity to the same name that is registered in the
        /// EntityType attribute above.
        /// </summary>
        public StreamEntity()
            : base("Streams")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public StreamEntity(IEntity source)
            : base(source)
        {
        }

        #region Get Relations
        /// <summary>
        /// Returns the stream's compression profiles typed as ICompression, built as the nested
        /// Compression class through the base relation loader.
        /// </summary>
        public Task<ObservableCollection<ICompression>> GetCompressionsAsync()
        {
            // The list keeps the order the server returns it in, its stored index order rather
            // than keyed order; code that picks a profile by position depends on this. Items are
            // matched by their Guid "Id".
            return GetFieldObjectRelationAsync<Compression, ICompression>("Compressions", "Id");
        }
        #endregion

        /// <summary>
        /// Compression holds the settings of one profile; every numeric setting is nullable, while
        /// Id is a non-nullable Guid.
        /// </summary>
        public class Compression : FieldObject, ICompression
        {
            #region Properties
            [Field("Id")]
            public Guid Id
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            [Field("VideoCompressionAlgorithm")]
            public string VideoCompressionAlgorithm
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("FrameRate")]
            public int? FrameRate
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("BitRate")]
            public int? BitRate
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("ImageQuality")]
            public int? ImageQuality
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("KeyframeInterval")]
            public int? KeyframeInterval
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            /// <summary>
            /// ResolutionX and ResolutionY are separate nullable fields, so either one can be left
            /// unset on its own.
            /// </summary>
            [Field("ResolutionX")]
            public int? ResolutionX
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("ResolutionY")]
            public int? ResolutionY
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            /// <summary>
            /// RecordingFrameInterval is held as a string, unlike FrameRate and the other numeric
            /// settings.
            /// </summary>
            [Field("RecordingFrameInterval")]
            public string RecordingFrameInterval
            {
                get => GetField();
                set => SetField(value);
            }
            #endregion

            #region Methods
            /// <summary>
            /// Initializes all fields.
            /// </summary>
            public override void InitializeAllFields()
            {
                // Running the base initialization first means the assignments below come after it
                // and are the values left in place.
                base.InitializeAllFields();
                // Id starts as Guid.Empty, so a fresh profile has no identifier until one is
                // assigned.
                SetField(nameof(Id), Guid.Empty);
                SetField(nameof(VideoCompressionAlgorithm), "");
                // Each nullable numeric setting from here through ResolutionY starts at 0 rather
                // than null, and the two string fields start empty.
                SetField(nameof(FrameRate), 0);
                SetField(nameof(BitRate), 0);
                SetField(nameof(ImageQuality), 0);
                SetField(nameof(KeyframeInterval), 0);
                SetField(nameof(ResolutionX), 0);
                SetField(nameof(ResolutionY), 0);
                SetField(nameof(RecordingFrameInterval), "");
            }
            #endregion
        }
    }
}
